/*
 * Plain classes that implement IParameterWrapper and carry the arguments of REST service calls as
 * public fields, one field per parameter. Fields start as null or false unless a caller sets them.
 * The attachment proxy in this document reads such a wrapper by reflection when it is the third
 * argument of a call, appending the string form of each non-readonly instance field that is
 * neither null nor an array.
 */
using System;

namespace com.ibm.team.repository.service.rest
{
   using com.ibm.team.foundation.dtos;
   using com.ibm.team.repository.client;
   using com.ibm.team.repository.service.rest.internalimpl;

   public class ParmsGetCALMPickerDescription : IParameterWrapper
   {
      public String projectAreaItemId;
      public String serviceDocumentUrl;
      public String itemLinkType;
      /// <summary>
      /// Set to null explicitly, so a caller who leaves it unset sends no picker type.
      /// </summary>
      public String pickerType = null;
      public String oauth_token;
      public String request_token_secret;
      public String oauth_provider;
   }
   
   public class ParmsGetPickerDescriptionForLinkType : IParameterWrapper
   {
      public String projectAreaItemId;
      public String serviceDocumentUrl;
      public String linkTypeID;
      public String linkTypeInstance;
      public String pickerType = null;
      public String oauth_token;
      public String request_token_secret;
      public String oauth_provider;
   }
   
   public class ParmsGetContributors : IParameterWrapper
   {
      public String name;
      public String userId = null;
   }

   public class ParmsPostContributor : IParameterWrapper
   {
      public String name;
      public String userId;
      public String emailAddress;
      public bool newContributor;
   }

   public class ParamUserLicensePair : IParameterWrapper
   {
      public String userId;
      public String licenseId;
   }

   public class ParamUserLicenseMultiple : IParameterWrapper
   {
      public String jsonUserIds;
      public String licenseId;
   }

   public class ParamUserId : IParameterWrapper
   {
      public String userId;
   }

   public class ParmsPostLicenseInfo : IParameterWrapper
   {
      public String serverFile;
      /// <summary>
      /// Array fields such as this one are skipped when the attachment proxy builds a value from a
      /// wrapper's fields.
      /// </summary>
      public String[] calFiles;
      public String jsonMaxCounts;
      public String[] operationIds;
      /// <summary>
      /// Nullable, so "not given" (null) stays distinct from an explicit false.
      /// </summary>
      public bool? commit = null;
   }

   public class ParmsPostTerminateLease : IParameterWrapper
   {
      public String leaseId;
   }

   public class ParamLicenseId : IParameterWrapper
   {
      public String licenseId;
   }

   public class ParamLicenseAssignments : IParameterWrapper
   {
      public String[] licenseIds;
   }

   public class ParamReassignLicenses : IParameterWrapper
   {
      public String sourceLicenseId;
      public String targetLicenseId;
   }
   
   public class ParamsSingleInterfaceName : IParameterWrapper
   {
      public String interfaceName;
   }

   public class ParamsServiceNames : IParameterWrapper
   {
      public String jsonString;
   }
}
