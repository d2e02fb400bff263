/*
 * Bundles the view a selection comes from with the selected objects, and serves as input to menu
 * contributions. The list factory copies the elements into a new array, while the object[] factory
 * keeps the caller's array. The type checks return false for an empty selection.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace com.ibm.team.foundation.ui.registry
{
    public class Selection
    {
        private readonly DependencyObject parentView;
        private readonly object[] selectedElements;

        public static Selection CreateFromSingle(DependencyObject parentView, object element)
        {
            return new Selection(parentView, new object[] { element });
        }

        public static Selection Create<T>(DependencyObject parentView, List<T> elements) where T : class
        {
            // ToArray takes a snapshot, so later changes to the list do not affect the selection.
            return new Selection(parentView, elements.ToArray());
        }

        public static Selection Create(DependencyObject parentView, object[] elements)
        {
            // The caller's array is held directly, so later writes to it show through
            // SelectedElements.
            return new Selection(parentView, elements);
        }

        private Selection(DependencyObject parentView, object[] selectedElements)
        {
            this.parentView = parentView;
            this.selectedElements = selectedElements;
        }

        public object[] SelectedElements
        {
            get { return selectedElements; }
        }

        public int Count
        {
            get { return selectedElements.Length; }
        }

        public DependencyObject ParentView
        {
            get { return parentView; }
        }

        /// <summary>
        /// Every element must be non-null and assignable to type, so subclasses count. An empty
        /// selection returns false.
        /// </summary>
        public bool AreAllOfType(Type type)
        {
            foreach(var o in selectedElements)
                if (o == null || !type.IsAssignableFrom(o.GetType())) return false;
            return selectedElements.Length != 0;
        }


        /// <summary>
        /// Elements must share the first element's exact runtime type, and a subclass fails. A
        /// single-element selection returns true without any check.
        /// </summary>
        public bool AreAllOfSameType()
        {
            if (selectedElements.Length > 1 && selectedElements[0] != null)
            {
                var expectedType = selectedElements[0].GetType();
                foreach (var o in selectedElements)
                    if (o == null || !expectedType.IsAssignableFrom(o.GetType()) || !expectedType.Equals(o.GetType())) return false;
            }
            return selectedElements.Length != 0;
        }
    }
}
