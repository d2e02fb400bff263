/*
 * An attribute that stores a prefix and suffix string pair, set once by the constructor and
 * exposed read-only.
 */
using System;
namespace com.ibm.team.foundation.dtos
{
	public class CustomEnvelopeAttribute : System.Attribute
	{
		private readonly string prefix;
		private readonly string suffix;

		public CustomEnvelopeAttribute(string prefix, string suffix)
		{
			this.prefix = prefix;
			this.suffix = suffix;
		}

		public string Prefix
		{
			get
			{
				return prefix;
			}
		}

		public string Suffix
		{
			get
			{
				return suffix;
			}
		}
	}
}
