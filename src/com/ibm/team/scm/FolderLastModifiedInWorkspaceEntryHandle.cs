/*
 * An empty contract that refers to a FolderLastModifiedInWorkspaceEntry by reference only. It
 * shares that entry's handle interface.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm;

namespace com.ibm.team.scm {
  [System.Runtime.Serialization.DataContract(Namespace="com.ibm.team.scm")]
  public class FolderLastModifiedInWorkspaceEntryHandle : com.ibm.team.repository.SimpleItemHandle, IFolderLastModifiedInWorkspaceEntryHandle {

    public FolderLastModifiedInWorkspaceEntryHandle() {}
  } //class

} //namespace
