using System;
using System.Collections.Generic;
using System.Diagnostics;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.scm.client;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.scm.ui
{
	/// <summary>
	/// This class manages the use of Hierarchical (nested) Components, Streams and Change Sets within a Repository
	/// By querying the Server for this feature as Repositories are logged in, it caches the result so that the 
	/// rest of the UI can quickly access information about the Repository capabilities without risking blocking
	/// calls to the Server
	/// </summary>
	public class ComponentHierarchyManager
	{
		private static object lockInstance = new object();
		private static ComponentHierarchyManager instance;

		/// <summary>
		///  Gets the singleton instance of the ComponentHierarchyManager.  If the user is currently in the Connected Mode UI,
		///  Hierarchical Components are typically disabled
		/// </summary>
		public static ComponentHierarchyManager Instance
		{
			get
			{
				// The check is outside the lock, so the first call always builds an instance with
				// hierarchy lookups enabled unless CreateInstance(true) ran earlier.
				if (instance == null)
				{
					CreateInstance(false);
				}
				return instance;
			}
		}

		/// <summary>
		/// Creates and instance of the ComponentHierarchyManager class.  This instance calls the Server for each Repository
		/// as it is logged into with RTC and queries the Server for the state of the Hierarchical Components feature for
		/// that Repository.  Thus the result of this call is equivalent to calling CreateInstance(false)
		/// 
		/// Note: This method should only be called after we know the user is running within Personal Mode
		/// </summary>
		public static void CreateInstance()
		{
			CreateInstance(false);
		}

		/// <summary>
		/// Creates and instance of the ComponentHierarchyManager class.  Passing in true for componentHierarchyDisabledOnClient 
		/// will disable all these queries to the Server and cause the cache to always return false for Hierarchy Enablement.
		/// Passing in false will create a normal instance that checks hierarchial Component enablement on the Server.
		/// 
		/// Note: This method typically only should be called after determining if this system is loggin in the client UI or the
		/// background capabilities (if doing Background SCM)
		/// </summary>
		public static void CreateInstance(bool componentHierarchyDisabledOnClient)
		{
			lock (lockInstance)
			{
				// Only the first call wins; a later call with a different flag leaves the existing
				// instance unchanged.
				if (instance == null)
				{
					instance = new ComponentHierarchyManager(componentHierarchyDisabledOnClient);
				}
			}
		}

		private readonly Dictionary<string, bool> cache;
		private readonly bool clientDisablesHierarchy;

		private ComponentHierarchyManager(bool clientDisablesHierarchicalComponents)
		{
			cache = new Dictionary<string, bool>();
			this.clientDisablesHierarchy = clientDisablesHierarchicalComponents;
			// With hierarchy disabled on the client no login handlers are attached, so the cache
			// stays empty and every query returns false.
			if (!clientDisablesHierarchicalComponents)
			{
				SubscribeToEvents();
			}
		}

		private void SubscribeToEvents()
		{
			TeamRepositoryEventMediator.DefaultInstance.RepositoryLoggedIn += OnRepositoryLogin;
			TeamRepositoryEventMediator.DefaultInstance.RepositoryLoggedOut += OnRepositoryLogout;
		}

		///<summary>
		/// This method queries the global cache for enablement of ScmHierarchies for this specific repository url.
		/// If we have a cache miss, it returns false.
		///</summary>
		/// <param name="repositoryUrl">string</param>
		/// <returns>true If the queries ScmHierarchies are enabled for the provided Repository url</returns>
		public bool IsComponentHierarchyEnabled(string repositoryUrl)
		{
			// A repository whose server query has not finished, failed or was cancelled reads as
			// disabled rather than blocking.
			return !clientDisablesHierarchy && cache.ContainsKey(repositoryUrl) && cache[repositoryUrl];
		}

		private void OnRepositoryLogin(object sender, RepositoryOperationEventArgs e)
		{
			ITeamRepository repo = e.repository;
			// The cache is read without the lock here; a second login before the first query
			// completes can start a duplicate query, which the add step tolerates.
			if (!cache.ContainsKey(repo.ConnectionInfo.RepositoryURI))
			{
				FindHierarchyEnablementForRepository(repo);
			}
		}

		private void OnRepositoryLogout(object sender, RepositoryOperationEventArgs e)
		{
			ITeamRepository repo = e.repository;
			// Removing on logout makes the next login query the server again instead of reusing a
			// stale answer.
			lock (cache)
			{
				if (cache.ContainsKey(repo.ConnectionInfo.RepositoryURI))
				{
					cache.Remove(repo.ConnectionInfo.RepositoryURI);
				}
			}
		}

		private void FindHierarchyEnablementForRepository(ITeamRepository repository)
		{
            HiddenProgressViewer hiddenProgressViewer = new HiddenProgressViewer();
            OperationRunner<ITeamRepository, ScmServerInfo> runner = new OperationRunner<ITeamRepository, ScmServerInfo>(hiddenProgressViewer);
			runner.Run(GetServerInfo, repository, GetServerInfoComplete);
		}

		private ScmServerInfo GetServerInfo(ITeamRepository repository, IProgressMonitor monitor)
		{
			return ScmClient.DefaultInstance.GetScmServerInformation(repository, monitor);
		}

		private void GetServerInfoComplete(ITeamRepository repository, ScmServerInfo serverInfo, bool isCancelled, Exception error)
		{
            // Failures and cancellations leave no cache entry, so the repository reads as disabled
            // until a later login retries.
            if (isCancelled || error != null)
            {
                RTCTrace.Msg(TraceLevel.Info, "Failed to get ScmServerInfo: " + error);
                return;
            }
			if (serverInfo != null)
			{
				lock (cache)
				{
					// Guards against a duplicate query finishing second, since Dictionary.Add
					// throws on an existing key.
					if (!cache.ContainsKey(repository.ConnectionInfo.RepositoryURI))
					{
					    cache.Add(repository.ConnectionInfo.RepositoryURI, serverInfo.ComponentHierarchiesEnabled);
					}
				}
			}
		}
	}
}
