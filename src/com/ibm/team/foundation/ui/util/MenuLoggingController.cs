using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace com.ibm.team.foundation.ui.util
{
    /// <summary>
    /// Class for the actual menu items within the back menus.
    /// A input for the view is within each menu item.
    /// Each menu item is denoted as being selected or not.
    /// </summary>
    /// <typeparam name="I">
    /// Controller input type.
    /// </typeparam>
    public class BackMenuItem<I> : INotifyPropertyChanged
    {
        /// <summary>
        /// Holds the input used to generate the view for a given menu item.
        /// </summary>
        private I input;

        /// <summary>
        /// Holds the menu item of the old input that was used for the view. 
        /// Can be used to display what input was used for the previous 
        /// view if you were to go back to it.
        /// </summary>
        private BackMenuItem<I> oldInputMenuItem;

        /// <summary>
        /// Stores if the input within the menu item is the same input within 
        /// the tab.
        ///</summary>
        private bool isChecked;

        /// <summary>
        /// Stores the string representation of the menu item used for 
        /// for display.
        /// </summary>
        private string menuItemHeader;

        public event PropertyChangedEventHandler PropertyChanged;

        public I Input
        {
            get { return this.input; }
        }

        public BackMenuItem<I> OldInputMenuItem
        {
            get { return this.oldInputMenuItem; }
        }

        public string MenuItemHeader
        {
            get { return this.menuItemHeader; }
        }


        /// <summary>
        /// Gets or sets whether this menu item holds the current input.
        /// </summary>
        public bool IsCheckedValue
        {
            get { return this.isChecked; }
            set
            {
                this.isChecked = value;
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("IsCheckedValue"));
                }

            }
        }


        /// <summary>
        /// Constructor for this class.
        /// </summary>
        public BackMenuItem(I inputToAdd, String header)
        {
            this.input = inputToAdd;

            // Set through the property so that PropertyChanged fires, although nothing can be
            // subscribed yet during construction.
            this.IsCheckedValue = false;

            this.menuItemHeader = header;
            this.oldInputMenuItem = null;
        }

        /// <summary>
        /// Set the input's string to be displayed as the old input.
        /// </summary>
        public void SetOldInputMenuItem(BackMenuItem<I> input)
        {
            // Refuses a self-link so the chain of previous items never points back at the same
            // item.
            if (input != this)
            {
                this.oldInputMenuItem = input;
            }
        }

        public bool InputEquals(I newInput)
        {
            // Uses the input's Equals, so a null input throws here; the controller rejects null
            // inputs before adding them.
            return this.input.Equals(newInput);
        }

        public String OldInputMenuItemHeaderValue()
        {
            if (oldInputMenuItem != null)
            {
                return this.oldInputMenuItem.MenuItemHeader;
            }
            return null;
        }

    }

    /// <summary>
    /// Class that can be used to manipulate backwards moving menus.  Each view 
    /// can be represented by a C of any type to represent state.  Back menus
    /// will be used for each control that functions before the tab.  Each
    /// menu represents the content within the tab.
    /// 
    /// When a new view is generated, it is then added to the stored view
    /// collection. The back menu the user might see will be the collection
    /// of all the previous views.  
    /// 
    /// The back menu has a cap on how many views are stored within the 
    /// collection to save on memory and space.  The cap can be set to 
    /// any size.  To make things easier, the back menu is generated
    /// every time on the fly so nothing has to be done.
    /// </summary>
    public class BackMenuController<I>
    {
        /// <summary>
        /// The cap on what collection items are allowed to be added or held on 
        /// to.
        /// </summary>
        private int menuCap;

        /// <summary>
        /// Collection of all the views currently being displayed within the tab.
        /// </summary>
        private List<BackMenuItem<I>> backList = new List<BackMenuItem<I>>();

        /// <summary>
        /// Constructor of the back menu controller.
        /// Sets the menu cap to the given number.
        /// </summary>
        public BackMenuController(int limit)
        {
            // The cap is not checked; with a cap of zero or less each new item is removed straight
            // after it is inserted.
            this.menuCap = limit;
        }

        /// <summary>
        /// Add controller representing the number of inputs from all given 
        /// controllers to the back list.
        /// </summary>
        public void AddToBackMenu(I input, String header)
        {
            AssertNotNull("View input", input);

            BackMenuItem<I> prevInput = null;
            BackMenuItem<I> currentInput = null;

            // Inputs already in the history are not moved or duplicated; only the checked state
            // changes.
            if (backList.FindIndex(item => item.InputEquals(input)) < 0)
            {
                // Create new back menu item.
                BackMenuItem<I> newInput = new BackMenuItem<I>(input, header);

                // Get the top of the stack
                if (backList.Count > 0)
                {
                    // The newest item is kept at index 0, so First is the previous current view.
                    prevInput = backList.First();
                }

                // Add the new item to the list.
                backList.Insert(0, newInput);

                // Trim the list if it has exceeded that cap allowed
                if (backList.Count > menuCap)
                {
                    // Drops the oldest entry. Example: with a cap of 5 and 5 items, the sixth
                    // insert removes the item at index 5.
                    backList.Remove(backList.Last());
                }

                // Get the last element in the list
                if (backList.Count > 0)
                {
                    // After trimming, the oldest item left is linked forward to the new item,
                    // which makes the history wrap around.
                    currentInput = backList.Last();
                }

                // Set the old (now current) view to the new top of the stack
                if (currentInput != null)
                {
                    // When the list holds only the new item, it is also the last one and
                    // SetOldInputMenuItem ignores the self-link.
                    currentInput.SetOldInputMenuItem(newInput);
                }

                // Set the new (now top) view to the old top of the stack.
                newInput.SetOldInputMenuItem(prevInput);

            }

            // For all cases, since items either A. already existent in the 
            // back history or B. is the new item that was just created and added
            // then the proper menu item must be selected.
            //
            // If not, then there is an error with the code somewhere.
            this.CheckSelectedMenuItem(input);
        }

        protected static void AssertNotNull(String name, Object arg)
        {
            if (arg == null)
            {
                throw new ArgumentNullException(name + " must not be null or empty");
            }
        }
        /// <summary>
        /// Checks to see if the input given is equal to the input 
        /// within the back menu controls.  If the input is in the 
        /// back menu, the radio button will be checked.  All others
        /// will be set to unchecked.
        /// </summary>
        public void CheckSelectedMenuItem(I input)
        {
            if (backList == null)
            {
                return;
            }

            foreach (BackMenuItem<I> item in backList)
            {
                // Exactly the items whose input equals the given input become checked; an input
                // not in the list unchecks everything.
                item.IsCheckedValue = item.InputEquals(input);
            }
        }

        /// <summary>
        /// Gets the first back menu item that is checked.
        /// </summary>
        public BackMenuItem<I> GetCheckedMenuItem()
        {

            // Returns the first checked item in newest-first order, or null when nothing is
            // checked.
            foreach (BackMenuItem<I> item in backList)
            {
                if (item.IsCheckedValue)
                {
                    // Return that item.
                    return item;
                }
            }
            return null;
        }

        public String OldInputMenuItemHeaderValue()
        {
            BackMenuItem<I> checkedController = GetCheckedMenuItem();
            if (checkedController != null)
            {
                return checkedController.OldInputMenuItemHeaderValue();
            }
            return null;

        }

        /// <returns>
        /// 
        /// Gets the last input by first getting the checked back menu input,
        /// and then getting the header value for the input previous to it
        /// in the collection.
        /// 
        /// Note:
        /// This return means the last input delivered to the backmenu controller, 
        /// AND is equal to the current input within the associated tab.
        /// 
        /// </returns>
        public I LastInput()
        {
            BackMenuItem<I> checkedController = GetCheckedMenuItem();
            if (checkedController != null && checkedController.OldInputMenuItem != null)
            {
                return checkedController.OldInputMenuItem.Input;
            }
            return default(I);
        }

        /// <returns>
        /// 
        /// Gets the observable collection that can be shown to the user as the 
        /// back menu items in the view.
        /// 
        /// </returns>
        public ObservableCollection<BackMenuItem<I>> GetObservableCollection()
        {
            if (this.backList != null)
            {
                // Returns a copy, so changing the returned collection leaves the history
                // untouched.
                return new ObservableCollection<BackMenuItem<I>>(this.backList);
            }
            return null;
        }
    }
}
