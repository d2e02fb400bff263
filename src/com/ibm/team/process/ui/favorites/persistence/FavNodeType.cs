/*
 * Marks a favorites node as either a folder or a saved object.
 */
using System.Xml.Serialization;

namespace com.ibm.team.process.ui.favorites.persistence
{
    public enum FavNodeType
    {
        FOLDER,
        OBJECT
    }
}
