/*
 * A list of tests owned by one TestGroup that keeps each item's Parent in step with membership.
 * Add, Insert and the indexer setter set Parent to the owning group, and Remove clears it when the
 * item was found. The other members pass straight through to the inner list.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Dalreren.Sysanex.Common.Testing.TestGroups
{
    public class TestCollection : IList<TestBase>
    {
        private readonly List<TestBase> list;
        private readonly TestGroup owner;

        public TestCollection(TestGroup owner)
        {
            this.list = new List<TestBase>();
            this.owner = owner;
        }

        public int Count => this.list.Count;

        public bool IsReadOnly => false;

        /// <summary>
        /// Clear and RemoveAt do not change Parent on the items they drop.
        /// </summary>
        public void Clear()
        {
            this.list.Clear();
        }

        public bool Contains(TestBase item)
        {
            return this.list.Contains(item);
        }

        public void CopyTo(TestBase[] array, int arrayIndex)
        {
            this.list.CopyTo(array, arrayIndex);
        }

        public IEnumerator<TestBase> GetEnumerator()
        {
            return this.list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.list.GetEnumerator();
        }

        public int IndexOf(TestBase item)
        {
            return this.list.IndexOf(item);
        }

        public void RemoveAt(int index)
        {
            this.list.RemoveAt(index);
        }

        /// <summary>
        /// Parent is assigned before the item is stored. Adding a test that sits in another group
        /// reassigns its Parent but leaves it in that group's collection.
        /// </summary>
        public void Add(TestBase item)
        {
            item.Parent = this.owner;
            this.list.Add(item);
        }

        public TestBase this[int index]
        {
            get => this.list[index];
            // The item being replaced keeps its Parent.
            set
            {
                value.Parent = this.owner;
                this.list[index] = value;
            }
        }

        public void Insert(int index, TestBase item)
        {
            item.Parent = this.owner;
            this.list.Insert(index, item);
        }

        /// <summary>
        /// Parent is cleared only when the item was present, so removing a test this collection
        /// does not hold leaves its Parent unchanged.
        /// </summary>
        public bool Remove(TestBase item)
        {
            var r = this.list.Remove(item);
            if (r)
            {
                item.Parent = null;
            }

            return r;
        }

        public void ForEach(Action<TestBase> p)
        {
            this.list.ForEach(p);
        }
    }
}
