/*
 * Serializable parameter wrappers, each implementing IParameterWrapper and carrying one or two
 * public string fields. The trailing comments on the fields give the short key each field is
 * labelled with.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.workitem.common.rest.internalrest
{
    [Serializable]
    public class AttachmentUriParams : IParameterWrapper
    {
        public String projectId; //p
        public String category;//c
    }

    [Serializable]
    public class AttachmentFileParams : IParameterWrapper
    {
        public String filename;//f
    }

    [Serializable]
    public class Attachmentparams: IParameterWrapper
    {
        public String itemId;//q_1
    }

    [Serializable]
    public class ScriptUriParams: IParameterWrapper
    {
        public String projectAreaItemId; // pai
    }
}
