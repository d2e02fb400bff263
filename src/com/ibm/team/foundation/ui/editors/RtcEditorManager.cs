using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;

namespace com.ibm.team.foundation.ui.editors
{
    /// <summary>
    /// Keeps the item editors that are open, one per edited artifact: GetController returns the
    /// open one for an id (existing = true) or a new controller from the factory. A controller is
    /// registered when its editor window opens and removed when it closes, so a controller that
    /// never opened is not found. New artifacts get a file name of their own.
    /// </summary>
    public class RtcEditorManager
    {
        private static readonly RtcEditorManager instance = new RtcEditorManager();
        private readonly object registryLock = new object();
        private readonly Dictionary<string, RtcEditViewController> byFileName = new Dictionary<string, RtcEditViewController>();
        private readonly Dictionary<uint, RtcEditViewController> byDocumentId = new Dictionary<uint, RtcEditViewController>();
        private int lastDocumentId;

        public static RtcEditorManager DefaultInstance
        {
            get { return instance; }
        }

        public RtcEditViewController GetController(DependencyObject parent, string artifactId, out bool existing, IRtcEditViewControllerFactory factory)
        {
            lock (registryLock)
            {
                RtcEditViewController controller;
                if (byFileName.TryGetValue(artifactId, out controller))
                {
                    existing = true;
                    return controller;
                }
            }
            existing = false;
            return factory.CreateController(parent, artifactId, NextDocumentId(), false);
        }

        public RtcEditViewController GetControllerForNew(DependencyObject parent, IRtcEditViewControllerFactory factory)
        {
            return factory.CreateController(parent, "new-" + Guid.NewGuid().ToString("N"), NextDocumentId(), true);
        }

        /// <summary>
        /// The open editor of an artifact, or null.
        /// </summary>
        public RtcEditViewController GetController(string artifactId)
        {
            lock (registryLock)
            {
                RtcEditViewController controller;
                return byFileName.TryGetValue(artifactId, out controller) ? controller : null;
            }
        }

        /// <summary>
        /// The open editor with this document (hierarchy item) id, or null.
        /// </summary>
        public RtcEditViewController GetControllerById(uint documentId)
        {
            lock (registryLock)
            {
                RtcEditViewController controller;
                return byDocumentId.TryGetValue(documentId, out controller) ? controller : null;
            }
        }

        internal void Register(RtcEditViewController controller)
        {
            lock (registryLock)
            {
                byFileName[controller.UniqueFileName] = controller;
                byDocumentId[controller.DocumentId] = controller;
            }
        }

        internal void Unregister(RtcEditViewController controller)
        {
            lock (registryLock)
            {
                RtcEditViewController registered;
                if (byFileName.TryGetValue(controller.UniqueFileName, out registered) && registered == controller)
                {
                    byFileName.Remove(controller.UniqueFileName);
                }
                if (byDocumentId.TryGetValue(controller.DocumentId, out registered) && registered == controller)
                {
                    byDocumentId.Remove(controller.DocumentId);
                }
            }
        }

        /// <summary>
        /// Re-files a controller whose artifact got its id (a new artifact, once saved).
        /// </summary>
        internal void Rename(RtcEditViewController controller, string oldFileName)
        {
            lock (registryLock)
            {
                RtcEditViewController registered;
                if (byFileName.TryGetValue(oldFileName, out registered) && registered == controller)
                {
                    byFileName.Remove(oldFileName);
                    byFileName[controller.UniqueFileName] = controller;
                }
            }
        }

        private uint NextDocumentId()
        {
            // Item ids in the hierarchy the editors open in: counted up from 1, far below the ids
            // the shell reserves at the top of the range (root, selection, nil).
            return (uint)Interlocked.Increment(ref lastDocumentId);
        }
    }
}
