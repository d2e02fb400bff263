/*
 * Selection entry that is itself a WorkerThreadObservableCollection of child entries, so a
 * hierarchy of choices is built by adding entries to their parent entry. Both short constructors
 * chain to the full one, and the label-and-handle form leaves every other value null or false.
 */
using System;

namespace com.ibm.team.foundation.ui
{
    public class SelectionListItem : WorkerThreadObservableCollection<SelectionListItem>
    {
        public SelectionListItem(string label, object handle)
            : this(null, null, label, null, null, null, false, null, handle)
        { }

        public SelectionListItem(string attributeId, string id, string label, Uri iconUrl, bool isNullValue, SelectionListItem parent)
            : this(attributeId,id,label,iconUrl,null,null,isNullValue,parent, null)
        {}

        /// <summary>
        /// All nine values are stored as given with no checks, so Parent, Handle and the URIs may
        /// be null.
        /// </summary>
        public SelectionListItem(string attributeId, string id, string label, Uri iconUrl, Uri overlay, Uri underlay, bool isNullValue, SelectionListItem parent, object handle)
        {
            AttributeId = attributeId;
            Id = id;
            Label = label;
            IconUrl = iconUrl;
            Overlay = overlay;
            Underlay = underlay;
            IsNullValue = isNullValue;
            Parent = parent;
            Handle = handle;
        }

        public string AttributeId { get; set; }
        public string Id { get; set; }
        public string Label { get; set; }
        public Uri IconUrl { get; set; }
        public Uri Overlay { get; set; }
        public Uri Underlay { get; set; }
        public Boolean IsNullValue { get; set; }
        public SelectionListItem Parent { get; set; }
        public Object Handle { get; set; }
    }
}
