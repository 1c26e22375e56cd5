// Stand-in for the third-party TreeListView control that ucOprtData.Designer.cs uses:
// its event arguments, enums and delegate.
using System;

namespace WinControls.ListView.EventArgClasses
{
    public class ContainerListViewEventArgs : EventArgs
    {
        public ContainerListViewEventArgs(ContainerListViewObject item)
        {
            Item = item;
        }

        public ContainerListViewObject Item { get; }
    }
}

namespace WinControls.ListView.Enums
{
    public enum BorderStyleType
    {
        None,
        FixedSingle,
        Fixed3D
    }

    public enum CheckBoxStyle
    {
        None,
        CheckBox,
        RadioButton
    }
}

namespace WinControls.ListView.Delegates
{
    public delegate void ContainerListViewEventHandler(object sender, EventArgClasses.ContainerListViewEventArgs e);
}
