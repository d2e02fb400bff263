/*
 * Defines a serialized folder: a Versionable with one integer Flags member, 0 when absent.
 */
using System;
using System.Runtime.Serialization;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm;

namespace com.ibm.team.scm {
  [System.Runtime.Serialization.DataContract(Namespace="com.ibm.team.scm")]
  public class Folder : com.ibm.team.scm.Versionable, IFolderHandle {

    [DataMember(Name="flags", Order=1)]
    public Int32 Flags { get; set; }

    public Folder() {}
  } //class

} //namespace
