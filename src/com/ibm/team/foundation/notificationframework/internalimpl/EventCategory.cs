using System;
using System.Collections.Generic;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.foundation.notificationframework.internalimpl
{
    /// <summary>
    /// Event category class manages an Event category identifier, its respective event types and its image URL
    /// </summary>
    public class EventCategory
    {
        #region attributes Classic Get/Set
        /// <summary>
        /// Category identifier
        /// </summary>
        public String Id { get; private set; }

        /// <summary>
        /// Category name
        /// </summary>
        public String Name { get; private set; }

        /// <summary>
        /// Category respective image url
        /// </summary>
        public Uri ImageUrl { get; set; }
        #endregion

        #region constructors & static
        /// <summary>
        /// Instantiate a new EventCategory with an identifier and a name.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="name"></param>
        public EventCategory(String id, String name)
        {
            Id = id;
            // Name falls back to the id, so Name is non-null whenever id is.
            Name = name ?? id;
            fEventTypes = new Dictionary<String, EventType>();
        }

        #endregion

        #region services

        /// <summary>
        /// Add an event type to the category.
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public void addEventType(EventType type)
        {
            // Accepts only types whose category equals this one by Id. Stored types all share this
            // category, so a type with a known Id is equal to the stored one and is ignored, and
            // Add cannot throw.
            if (this.Equals(type.Category) && (fEventTypes.ContainsValue(type) == false))
                fEventTypes.Add(type.Id, type);
        }

        /// <summary>
        /// Return all the Event types managed in this category
        /// </summary>
        /// <returns></returns>
        public EventType[] getEventTypes()
        {
            // Returns a copy, so changes to the array do not alter this category.
            EventType[] types = new EventType[fEventTypes.Count];
            fEventTypes.Values.CopyTo(types, 0);
            return types;
        }

        /// <summary>
        /// Return true if the category is containing some event types
        /// </summary>
        /// <returns></returns>
        public Boolean hasTypes()
        {
            return (fEventTypes.Count > 0);
        }

        /// <summary>
        /// Return the event type identified by the string
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public EventType getEventType(String id)
        {
            // Throws KeyNotFoundException for an unknown id. Check with contains first.
            return fEventTypes[id];
        }

        /// <summary>
        /// Return true if the category is containing this event type identifier
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public Boolean contains(String id)
        {
            return fEventTypes.ContainsKey(id);
        }

        /// <summary>
        /// Merge an EventCategory into this event category instance
        /// <para> With : 
        /// <list type="bullet">
        /// <item> Changing the category name and the image url </item>
        /// <item> Registering unknown event type from the category parameter</item>
        /// </list>
        /// </para>
        /// </summary>
        /// <param name="category"></param>
        public void merge(EventCategory category)
        {
            // A category with a different Id leaves this one untouched. Known types only take the
            // new name, and unknown types are added as they are.
            if (this.Id.Equals(category.Id))
            {
                this.Name = category.Name;
                this.ImageUrl = category.ImageUrl;

                foreach (EventType type in category.getEventTypes())
                {
                    if (fEventTypes.ContainsKey(type.Id))
                        fEventTypes[type.Id].merge(type);
                    else fEventTypes.Add(type.Id, type);
                }
            }
        }

        /// <summary>
        /// Create a copy of this instance returning a new EventCategory with the same attribute and a copy of its event types.
        /// </summary>
        /// <returns></returns>
        public EventCategory duplicate()
        {
            EventCategory copyCat = new EventCategory(this.Id, this.Name);
            copyCat.ImageUrl = this.ImageUrl;
            foreach (EventType type in fEventTypes.Values)
            {
                // The EventType constructor registers each new type in copyCat, so the return
                // value is not needed.
                type.duplicate(copyCat);
            }
            return copyCat;
        }

        /// <summary>
        /// Check if an EventCategory is identical to this instance. 
        /// Return true if the attribute matches along with the eventtypes attributes are matching.
        /// </summary>
        /// <param name="category"></param>
        /// <returns></returns>
        public Boolean isIdenticalTo(EventCategory category)
        {
            // Only the argument's types are checked against this category. This category may hold
            // additional types and still compare as identical.
            if (!this.Id.Equals(category.Id))
                return false;

            if (!this.Name.Equals(category.Name))
                return false;

            if (this.ImageUrl == null)
            {
                if (category.ImageUrl != null)
                    return false;
            }
            else if (!ImageUrl.Equals(category.ImageUrl))
                return false;

            foreach (EventType type in category.getEventTypes())
            {
                if (fEventTypes.ContainsKey(type.Id))
                {
                    if (!fEventTypes[type.Id].IsIdenticalTo(type))
                        return false;
                }
                else
                    return false;
            }
            return true;
        } 
        #endregion

        #region private attributes

        private Dictionary<String, EventType> fEventTypes;
        private const String MEMENTO_EVENTTYPE = "eventtype"; /* Used when loading/saving from memento while eventtype is shared,
                                                               *  no code references eventtype. */

        /* Private member variables for event categories */
        private const String PREF_IMAGEURL = "imageUrl";
        private const String PREF_NAME = "name";
        private const String PREF_ID = "id";

        #endregion

        #region object override methods

        /// <summary>
        /// Identity is the Id alone: Name, ImageUrl and event types are ignored.
        /// NotificationManager and addEventType depend on this.
        /// </summary>
        public override Boolean Equals(Object obj)
        {
            if (this == obj)
                return true;
            if (obj == null)
                return false;
            if (GetType() != obj.GetType())
                return false;

            EventCategory other = (EventCategory)obj;

            if (Id == null)
            {
                if (other.Id != null)
                    return false;
            }
            else if (!Id.Equals(other.Id))
                return false;
            return true;
        }

        public override int GetHashCode()
        {
            // Matches Equals by hashing only the Id: 31 * 1 + Id hash, or 31 for a null Id.
            const int prime = 31;
            int result = 1;
            result = prime * result + ((Id == null) ? 0 : Id.GetHashCode());

            return result;
        }
        #endregion
    }
}
