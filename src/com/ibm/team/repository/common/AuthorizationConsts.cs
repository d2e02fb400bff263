/*
 * Holds the name of the Basic authentication type as a shared constant.
 */
using System;

namespace com.ibm.team.repository.common
{
    public static class AuthorizationConsts
    {
        public const String BASIC_AUTHENTICATION_TYPE = "Basic";
    }
}
