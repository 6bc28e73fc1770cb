/*
 * A list of Constants that stamps its own Parent category on every Constant placed in it. The Add,
 * AddRange, Insert and InsertRange methods and the indexer hide the List versions. Only calls made
 * through a ConstantList reference set Parent; calls through List or IList references skip it.
 * IsValid checks the whole list for the catalog.
 */
using System;
using System.Collections.Generic;

namespace Dalreren.Sysanex.Common.Constants
{
    public class ConstantList : List<Constant>
    {
        /// <summary>
        /// Parent stays null here, so constants added through this list get a null Parent.
        /// </summary>
        public ConstantList() : base() { }
        public ConstantList(Category parent)
        {
            this.Parent = parent;
        }
        public Category Parent { get; }

        private void SetParent(object obj)
        {
            var c = obj as Constant;
            // A single Constant is handled first. Otherwise the object must be a sequence of
            // Constants. A null argument passes neither check and so throws the ArgumentException.
            if (c != null)
            {
                c.Parent = Parent;
                return;
            }

            var cs = obj as IEnumerable<Constant>;
            if (cs != null)
            {
                foreach (var ce in cs)
                {
                    ce.Parent = Parent;
                }
            } else
            {
                throw new ArgumentException("Bad argument.  Was expecting Constant");
            }
            

        }

        public new void Add(Constant c)
        {
            this.SetParent(c);
            // Parent is set before the item is stored, so a null item throws and is never added.
            base.Add(c);
        }
        public new void AddRange(IEnumerable<Constant> cnsts)
        {
            this.SetParent(cnsts);
            base.AddRange(cnsts);
        }

        public new void Insert(int index, Constant c)
        {

            this.SetParent(c);
            base.Insert(index, c);
        }
        public new void InsertRange(int index, IEnumerable<Constant> cnsts)
        {
            SetParent(cnsts);
            base.InsertRange(index, cnsts);
        }
        public new Constant this[int index]
        {
            get { return base[index]; }
            set
            {
                base[index] = value;
                // Parent is set after the store, through the stored reference.
                base[index].Parent = Parent;
            }
        }

        internal bool IsValid(Action<string> errorLogger)
        {
            // An empty list is invalid by itself, and no children are checked.
            if (this.Count == 0)
            {
                errorLogger("Constant list is empty!");
                return false;
            }

            var areChildrenValid = true;
            // Every child is checked, not only up to the first failure, so one run logs every
            // error.
            foreach (var c in this)
            {
                if (!c.IsValid(errorLogger))
                    areChildrenValid = false;
            }
            return areChildrenValid;

        }
    }

    
}
