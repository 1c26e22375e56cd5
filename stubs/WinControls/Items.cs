// Stand-in for the third-party TreeListView control that ucOprtData.Designer.cs uses:
// its column header, rows (nodes) and their collections.
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;
using WinControls.ListView.Collections;

namespace WinControls.ListView
{
    public class ContainerColumnHeader
    {
        public Font Font { get; set; }
        public string Text { get; set; } = "";
        public HorizontalAlignment TextAlign { get; set; }
        public int Width { get; set; } = 90;
    }

    public class ContainerListViewObject
    {
        private string m_strText = "";
        private Color m_clrFore = Color.Black;
        private int m_nImage = -1;
        private int m_nSelImage = -1;

        public string Text { get { return m_strText; } set { m_strText = value ?? ""; Changed(); } }
        public Color ForeColor { get { return m_clrFore; } set { m_clrFore = value; Changed(); } }
        public int ImageIndex { get { return m_nImage; } set { m_nImage = value; Changed(); } }
        public int SelectedImageIndex { get { return m_nSelImage; } set { m_nSelImage = value; Changed(); } }
        public object Tag { get; set; }

        // The text area in control coordinates, right of the row's indent, expander and image slots.
        public Rectangle Bounds
        {
            get { return Tree == null ? Rectangle.Empty : Tree.GetTextBounds(this); }
        }

        internal virtual TreeListView Tree
        {
            get { return null; }
        }

        internal void Changed()
        {
            Tree?.Changed();
        }
    }

    public class TreeListNode : ContainerListViewObject
    {
        private bool m_bExpanded;
        internal TreeListView m_stRootTree;

        public TreeListNode()
        {
            Nodes = new TreeListNodeCollection(null, this);
            SubItems = new SubItemCollection(this);
        }

        public TreeListNodeCollection Nodes { get; }
        public SubItemCollection SubItems { get; }
        public TreeListNode Parent { get; internal set; }
        public bool IsExpanded { get { return m_bExpanded; } }

        internal override TreeListView Tree
        {
            get { return Parent != null ? Parent.Tree : m_stRootTree; }
        }

        internal int Level
        {
            get { return Parent == null ? 0 : Parent.Level + 1; }
        }

        public void Expand()
        {
            m_bExpanded = true;
            Changed();
        }

        public void Collapse()
        {
            m_bExpanded = false;
            Changed();
        }
    }
}

namespace WinControls.ListView.Collections
{
    public class TreeListNodeCollection : Collection<TreeListNode>
    {
        private readonly TreeListView m_stTree;
        private readonly TreeListNode m_stOwner;

        internal TreeListNodeCollection(TreeListView tree, TreeListNode owner)
        {
            m_stTree = tree;
            m_stOwner = owner;
        }

        public TreeListNode Add(string text)
        {
            TreeListNode node = new TreeListNode();
            node.Text = text;
            Add(node);
            return node;
        }

        protected override void InsertItem(int index, TreeListNode item)
        {
            item.Parent = m_stOwner;
            item.m_stRootTree = m_stTree;
            base.InsertItem(index, item);
            Changed();
        }

        protected override void SetItem(int index, TreeListNode item)
        {
            item.Parent = m_stOwner;
            item.m_stRootTree = m_stTree;
            base.SetItem(index, item);
            Changed();
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            Changed();
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            Changed();
        }

        private void Changed()
        {
            (m_stTree ?? m_stOwner.Tree)?.Changed();
        }
    }

    public class ContainerColumnHeaderCollection : Collection<ContainerColumnHeader>
    {
        private readonly TreeListView m_stTree;

        internal ContainerColumnHeaderCollection(TreeListView tree)
        {
            m_stTree = tree;
        }

        public void AddRange(ContainerColumnHeader[] columns)
        {
            foreach (ContainerColumnHeader col in columns) Items.Add(col);
            m_stTree.Changed();
        }
    }

    // The texts of a row's further columns (the first one is shown in the second column).
    public class SubItemCollection : Collection<string>
    {
        private readonly TreeListNode m_stOwner;

        internal SubItemCollection(TreeListNode owner)
        {
            m_stOwner = owner;
        }

        protected override void InsertItem(int index, string item)
        {
            base.InsertItem(index, item);
            m_stOwner.Changed();
        }

        protected override void SetItem(int index, string item)
        {
            base.SetItem(index, item);
            m_stOwner.Changed();
        }
    }
}
