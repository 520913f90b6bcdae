using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Dorvodor.USBLink2.Controls
{
    /// <summary>
    /// The items listed under one root node of a <see cref="Usblink2TreeView"/>. Adding an item
    /// adds its node at once and removing it removes the node. Callers lock the collection while
    /// they work on it from more than one place.
    /// </summary>
    /// <typeparam name="T">The type of the items.</typeparam>
    public class TreeNodeItemCollection<T> : IEnumerable<T> where T : class
    {
        #region Variables
        /// <summary>
        /// The items, in the order of their nodes.
        /// </summary>
        private List<T> items = new List<T>();

        /// <summary>
        /// The node of each item.
        /// </summary>
        private List<TreeNode> nodes = new List<TreeNode>();

        /// <summary>
        /// The root node the item nodes are added to.
        /// </summary>
        private TreeNode root;

        /// <summary>
        /// Makes the node of an item.
        /// </summary>
        private Func<T, TreeNode> createNode;

        /// <summary>
        /// Tells whether two items stand for the same thing.
        /// </summary>
        private Func<T, T, bool> sameItem;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="TreeNodeItemCollection{T}"/> class.
        /// </summary>
        /// <param name="root">The root node the item nodes are added to.</param>
        /// <param name="createNode">Makes the node of an item.</param>
        /// <param name="sameItem">Tells whether two items stand for the same thing.</param>
        internal TreeNodeItemCollection(TreeNode root, Func<T, TreeNode> createNode, Func<T, T, bool> sameItem)
        {
            this.root = root;
            this.createNode = createNode;
            this.sameItem = sameItem;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the number of items.
        /// </summary>
        public int Count
        {
            get
            {
                return items.Count;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Adds an item and its node.
        /// </summary>
        /// <param name="item">The item.</param>
        public void Add(T item)
        {
            TreeNode node = createNode(item);
            items.Add(item);
            nodes.Add(node);
            root.Nodes.Add(node);

            // An adapter node takes its texts, icon and font only once it is in the tree.
            Usblink2TreeNode usblink2Node = node as Usblink2TreeNode;
            if (usblink2Node != null)
            {
                usblink2Node.Update();
            }
        }

        /// <summary>
        /// Determines whether the collection holds the item.
        /// </summary>
        /// <param name="item">The item.</param>
        public bool Contains(T item)
        {
            return IndexOf(item) >= 0;
        }

        /// <summary>
        /// Removes the item and its node.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns><c>true</c> if the item was found and removed.</returns>
        public bool Remove(T item)
        {
            int index = IndexOf(item);
            if (index < 0)
            {
                return false;
            }

            root.Nodes.Remove(nodes[index]);
            nodes.RemoveAt(index);
            items.RemoveAt(index);
            return true;
        }

        /// <summary>
        /// Returns an enumerator over the items.
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Gets the index of the item that stands for the same thing as the given one.
        /// </summary>
        private int IndexOf(T item)
        {
            return items.FindIndex(delegate(T listed) { return sameItem(listed, item); });
        }
        #endregion
    }
}
