/*
 * A build proxy variant that puts the parameter value in the URI path instead of the query or
 * body. The URI is the base URI plus the service name, then "/" and the text after the first '='
 * of the generated parameters. Requests never carry a body.
 */
namespace com.ibm.team.repository.service.rest.internalimpl
{
	using com.ibm.team.repository.client;
	using System;
   using System.Runtime.Remoting.Messaging;
	using com.ibm.team.foundation.service;
   using com.ibm.team.foundation.dtos;
	using com.ibm.team.repository.common;

	public class BuildUrlInvocationProxy : BuildRestInvocationProxy
	{
		public static T CreateServerRestProxy<T>(ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
		{
			return (T)new BuildUrlInvocationProxy(typeof(T), repository, acquireCookieContainer).GetTransparentProxy();
		}

		internal BuildUrlInvocationProxy(Type myType, ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
			: base(myType, repository, acquireCookieContainer)
		{ }

		protected override void EvaluateUriAndParameters(IMethodMessage mc, out String uri, out String body)
		{
			String baseUri = BuildRestGenerateUri(mc);
			String parameters = GenerateParameters(mc);
         // A generated "id=42" yields base + service + "/42".
         uri = baseUri +"/"+ parameters.Substring(parameters.IndexOf('=') + 1);
			body = String.Empty;
		}

		/// <summary>
		/// This method hides the base version, and the path carries no method name.
		/// </summary>
		protected String BuildRestGenerateUri(IMethodMessage mc)
		{
			return GetBaseURI() + EvaluateServiceName(mc);
		}
   }
}
