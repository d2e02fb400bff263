/*
 * Holds pending custom attribute edits: the names of attributes to remove and the Property entries
 * to add. Both lists are readonly references that callers fill in place.
 */
using com.ibm.team.vs.@internal.service.dto;
using System.Collections.Generic;

namespace com.ibm.team.scm.common.editors
{
	public class CustomAttributeChanges
	{
		private readonly List<string> customAttributedToRemove = new List<string>();
		private readonly List<Property> customAttributedToAdd = new List<Property>();

		public List<string> CustomAttributedToRemove
		{
			get { return this.customAttributedToRemove; }
		}

		public List<Property> CustomAttributedToAdd
		{
			get { return this.customAttributedToAdd; }
		}
	}
}
