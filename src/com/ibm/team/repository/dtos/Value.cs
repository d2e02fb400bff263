using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace com.ibm.team.repository.dtos
{
    /// <summary>
    /// Base of every data transfer object. A reply names the concrete class of a value through a
    /// "__type" hint (inserted by the deserializer from "_eQualifiedClassName"); the
    /// DataContractJsonSerializer resolves that hint against the known types listed here: every
    /// class in this assembly that derives from Value.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.repository.dtos")]
    [KnownType("GetKnownTypes")]
    public class Value
    {
        private static Type[] knownTypes;

        private static IEnumerable<Type> GetKnownTypes()
        {
            if (knownTypes == null)
            {
                Type[] types;
                try
                {
                    types = typeof(Value).Assembly.GetTypes();
                }
                catch (System.Reflection.ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null).ToArray();
                }
                knownTypes = types.Where(IsKnownType).ToArray();
            }
            return knownTypes;
        }

        /// <summary>
        /// A class of the assembly that can't be loaded here (its fields name a UI library the
        /// runtime lacks) is no DTO.
        /// </summary>
        private static bool IsKnownType(Type t)
        {
            try
            {
                return typeof(Value).IsAssignableFrom(t) && t != typeof(Value)
                    && !t.IsAbstract && !t.IsGenericTypeDefinition
                    && t.IsDefined(typeof(DataContractAttribute), false);
            }
            catch (TypeLoadException)
            {
                return false;
            }
        }
    }
}
