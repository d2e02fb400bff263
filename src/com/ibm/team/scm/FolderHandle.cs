/*
 * An empty contract that refers to a folder by reference. It derives from VersionableHandle,
 * matching Folder's Versionable base.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm;

namespace com.ibm.team.scm {
  [System.Runtime.Serialization.DataContract(Namespace="com.ibm.team.scm")]
  public class FolderHandle : com.ibm.team.scm.VersionableHandle, IFolderHandle {

    public FolderHandle() {}
  } //class

} //namespace
