using System;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.foundation.notificationframework.internalimpl
{
    /// <summary>
    /// An event type bound to one category. Its identity is the category Id together with its own
    /// Id.
    /// </summary>
    public class EventType
    {
        /// <summary>
        /// Return a copy of this eventType within another category.
        /// </summary>
        /// <param name="category"></param>
        /// <returns></returns>
        public EventType duplicate(EventCategory category)
        {
            // The constructor registers the copy in the given category.
            return new EventType(category, Id, Name);
        }

        /// <summary>
        /// Return true if the identifier, the category and the name are matching.
        /// </summary>
        /// <param name="eventType"></param>
        /// <returns></returns>
        public Boolean IsIdenticalTo(EventType eventType)
        {
            // Categories compare by Id only, so a type duplicated into another instance of the
            // same category still matches.
            if (!Id.Equals(eventType.Id) || (!fCategory.Equals(eventType.Category)))
                return false;

            if (!Name.Equals(eventType.Name))
                return false;

            return true;
        }

        #region attributes

        /// <summary>
        /// This is e Type identifier
        /// </summary>
        public String Id { get; private set; }

        /// <summary>
        /// category this type is defined for. Read only attribute.
        /// </summary>
        public EventCategory Category
        {
            get { return fCategory; }
        }

        /// <summary>
        /// Type name
        /// </summary>
        public string Name { get; private set; }

        #endregion

        #region namespace attributes
        /// <summary>
        /// Allows for one memento to be used for loading/saving events regardless of category
        /// </summary>
        private readonly EventCategory fCategory; // allows for one memento to be used for loading/saving events regardless of category

        private const String PREF_NAME = "name";
        private const String PREF_ID = "id";

        #endregion

        #region constructor & static methods
        /// <summary>
        /// Create a new event type
        /// </summary>
        /// <param name="category"></param>
        /// <param name="id"></param>
        /// <param name="name"></param>
        public EventType(EventCategory category, String id, String name)
        {
            fCategory = category;
            Id = id;
            Name = name ?? id;
            // Must run after Id is assigned, because addEventType keys its dictionary on Id. A
            // null category throws here.
            fCategory.addEventType(this);
        }

        #endregion

        #region services

        /// <summary>
        /// Merge the instance with a new event type. Will change the event type name only if the identifier is matching in addition
        /// to the category.
        /// </summary>
        /// <param name="eventType"></param>
        public void merge(EventType eventType)
        {
            // Only the name can change; Id and category stay fixed.
            if (Id.Equals(eventType.Id) && fCategory.Equals(eventType.fCategory))
            {
                this.Name = eventType.Name;
            }    
        }
        
        #endregion

        #region default override methods
        public override int GetHashCode()
        {
            const int prime = 31;
            int result = 1;
            // Combines both parts as 31 * (31 + categoryHash) + idHash, so it stays consistent
            // with Equals.
            result = prime * result + ((fCategory == null) ? 0 : fCategory.GetHashCode());
            result = prime * result + ((Id == null) ? 0 : Id.GetHashCode());
            return result;
        }

        public override Boolean Equals(Object obj)
        {
            if (this == obj)
                return true;

            if (obj == null)
                return false;

            if (GetType() != obj.GetType())
                return false;

            EventType other = (EventType)obj;

            if (fCategory == null)
            {
                if (other.fCategory != null)
                    return false;
            }
            else if (!fCategory.Equals(other.fCategory))
                return false;

            if (Id == null)
            {
                if (other.Id != null)
                    return false;
            }
            else if (!Id.Equals(other.Id))
                return false;

            return true;
        } 
        #endregion
    }
}
