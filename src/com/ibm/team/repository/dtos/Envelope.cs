/*
 * Data contracts mapping the nested members of a modelled REST reply onto classes, one class per
 * JSON level; the serializer fills Body, then Response, then whichever ReturnValue subclass the
 * reply's type hint names.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace com.ibm.team.repository.dtos
{
    /// <summary>
    /// The reply of a modelled REST call: body.response.returnValue, where returnValue is one of
    /// ComplexDataArg (one DTO), ComplexArrayDataArg (a list of DTOs), PrimitiveDataArg (a string,
    /// number or boolean) or NullDataArg, told apart by its "__type" hint.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.repository.dtos")]
    public class Envelope
    {
        [DataMember(Name = "body", Order = 1)]
        public Body Body { get; set; }
    }

    [DataContract(Namespace = "com.ibm.team.repository.dtos")]
    public class Body
    {
        [DataMember(Name = "response", Order = 1)]
        public Response Response { get; set; }
    }

    [DataContract(Namespace = "com.ibm.team.repository.dtos")]
    public class Response
    {
        [DataMember(Name = "returnValue", Order = 1)]
        public ReturnValue ReturnValue { get; set; }
    }

    /// <summary>
    /// A new kind of return value must also be listed here, or the serializer cannot choose it from
    /// the type hint.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.repository.dtos")]
    [KnownType(typeof(ComplexDataArg))]
    [KnownType(typeof(ComplexArrayDataArg))]
    [KnownType(typeof(PrimitiveDataArg))]
    [KnownType(typeof(NullDataArg))]
    public abstract class ReturnValue
    {
    }

    [DataContract(Namespace = "com.ibm.team.repository.dtos")]
    public class ComplexDataArg : ReturnValue
    {
        /// <summary>
        /// The DTO's concrete class comes from its own type hint, resolved against the known types
        /// Value gathers from the assembly.
        /// </summary>
        [DataMember(Name = "value", Order = 1)]
        public Value Value { get; set; }
    }

    [DataContract(Namespace = "com.ibm.team.repository.dtos")]
    public class ComplexArrayDataArg : ReturnValue
    {
        [DataMember(Name = "values", Order = 1)]
        public List<Value> Values { get; set; }
    }

    [DataContract(Namespace = "com.ibm.team.repository.dtos")]
    public class PrimitiveDataArg : ReturnValue
    {
        /// <summary>
        /// Typed as object so one class can hold a string, number or boolean; callers must cast to
        /// the type they expect.
        /// </summary>
        [DataMember(Name = "value", Order = 1)]
        public object Value { get; set; }
    }

    /// <summary>
    /// Has no members: the type hint alone tells the caller that the method returned null.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.repository.dtos")]
    public class NullDataArg : ReturnValue
    {
    }
}
