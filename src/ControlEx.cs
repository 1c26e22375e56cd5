/*
 * Static helpers for WinForms controls: they reach protected Control members through reflection,
 * insert a child at a chosen position in a parent's control collection, and clip a control to a
 * polygon with stepped corners. The helpers share no state and can be called in any order. Each
 * acts only on the controls passed in.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

class ControlEx : Control
{
    /// <summary>
    /// Control.DoubleBuffered is protected, so it is set by reflection on the base Control type.
    /// This works on any derived control without subclassing it.
    /// </summary>
    static public void SetDoubleBuffere(Control ctrl, bool bDouble)
    {
        PropertyInfo prop = typeof(Control).GetProperty("DoubleBuffered", BindingFlags.Instance | BindingFlags.NonPublic);
        prop.SetValue(ctrl, bDouble, null);
    }

    /// <summary>
    /// Invokes the protected Control.SetStyle through reflection, passing flag and value as boxed
    /// arguments.
    /// </summary>
    static public void SetStyle(Control ctrl, ControlStyles flag, bool value)
    {
        MethodInfo method = typeof(Control).GetMethod("SetStyle", BindingFlags.Instance | BindingFlags.NonPublic);
        method.Invoke(ctrl, new object[] { flag, value });
    }

    /// <summary>
    /// ControlCollection has no insert, so the whole list is rebuilt with existing children in
    /// their old order and child placed at index. Example: children A, B with index 1 give A,
    /// child, B. index must lie in 0..Count, otherwise the loop reads past the existing children.
    /// </summary>
    static public void AddAt(Control parent, Control child, int index)
    {
        int x;
        Control[] arr = null;
        int j;
        int nTotal = parent.Controls.Count + 1;
        arr = new Control[nTotal];
        j = 0;
        for (x = 0; x < nTotal; x++)
        {
            if (x == index)
            {
                arr[x] = child;
                continue;
            }
            arr[x] = parent.Controls[j];
            j++;
        }
        // Clear then AddRange re-adds every child in array order. Layout is suspended so the
        // parent lays out once, at ResumeLayout.
        parent.SuspendLayout();
        parent.Controls.Clear();
        parent.Controls.AddRange(arr);
        parent.ResumeLayout();
    }

    /// <summary>
    /// Clips con to a 36-point polygon whose corners are cut into small steps 5, 3, 2 and 1 pixels
    /// in from each edge.
    /// </summary>
    static public void SetRgn(Control con)
    {
        const int nOffsetPix = 5;
        const int nOffsetPix2 = 3;
        const int nOffsetPix3 = 2;
        const int nOffsetPix4 = 1;
        // The array length must equal the number of points filled in below, 5*4+1*16 = 36 (indices
        // 0 to 35), so adding or removing corner steps means changing this count.
        const int nTotalAngle = nOffsetPix * 4 + nOffsetPix4 * 16;		//注意修改此处!
        Point[] pArrPoint = new Point[nTotalAngle];
        int w, h;	//程序窗体的宽度和高度
        GraphicsPath graphicsPath = null;

        w = con.Width;
        h = con.Height;
        // Points go around the control from the left edge near the top: top-left corner 0-8,
        // top-right 9-17, bottom-right 18-26, bottom-left 27-35. For example, top-left runs
        // (0,5),(1,5),(1,3),(2,3),(2,2),(3,2),(3,1),(5,1),(5,0).
        pArrPoint[0] = new Point(0, nOffsetPix);
        pArrPoint[1] = new Point(nOffsetPix4, nOffsetPix);
        pArrPoint[2] = new Point(nOffsetPix4, nOffsetPix2);
        pArrPoint[3] = new Point(nOffsetPix3, nOffsetPix2);
        pArrPoint[4] = new Point(nOffsetPix3, nOffsetPix3);
        pArrPoint[5] = new Point(nOffsetPix2, nOffsetPix3);
        pArrPoint[6] = new Point(nOffsetPix2, nOffsetPix4);
        pArrPoint[7] = new Point(nOffsetPix, nOffsetPix4);
        pArrPoint[8] = new Point(nOffsetPix, 0);
        pArrPoint[9] = new Point(w - nOffsetPix, 0);
        pArrPoint[10] = new Point(w - nOffsetPix, nOffsetPix4);
        pArrPoint[11] = new Point(w - nOffsetPix2, nOffsetPix4);
        pArrPoint[12] = new Point(w - nOffsetPix2, nOffsetPix2);
        pArrPoint[13] = new Point(w - nOffsetPix3, nOffsetPix2);
        pArrPoint[14] = new Point(w - nOffsetPix3, nOffsetPix3);
        pArrPoint[15] = new Point(w - nOffsetPix4, nOffsetPix3);
        pArrPoint[16] = new Point(w - nOffsetPix4, nOffsetPix);
        pArrPoint[17] = new Point(w, nOffsetPix);
        pArrPoint[18] = new Point(w, h - nOffsetPix);
        pArrPoint[19] = new Point(w - nOffsetPix4, h - nOffsetPix);
        pArrPoint[20] = new Point(w - nOffsetPix4, h - nOffsetPix2);
        pArrPoint[21] = new Point(w - nOffsetPix3, h - nOffsetPix2);
        pArrPoint[22] = new Point(w - nOffsetPix3, h - nOffsetPix3);
        pArrPoint[23] = new Point(w - nOffsetPix2, h - nOffsetPix3);
        pArrPoint[24] = new Point(w - nOffsetPix2, h - nOffsetPix4);
        pArrPoint[25] = new Point(w - nOffsetPix, h - nOffsetPix4);
        pArrPoint[26] = new Point(w - nOffsetPix, h);
        pArrPoint[27] = new Point(nOffsetPix, h);
        pArrPoint[28] = new Point(nOffsetPix, h - nOffsetPix4);
        pArrPoint[29] = new Point(nOffsetPix2, h - nOffsetPix4);
        pArrPoint[30] = new Point(nOffsetPix2, h - nOffsetPix3);
        pArrPoint[31] = new Point(nOffsetPix3, h - nOffsetPix3);
        pArrPoint[32] = new Point(nOffsetPix3, h - nOffsetPix2);
        pArrPoint[33] = new Point(nOffsetPix4, h - nOffsetPix2);
        pArrPoint[34] = new Point(nOffsetPix4, h - nOffsetPix);
        pArrPoint[35] = new Point(0, h - nOffsetPix);
        // The Region is built from the path, so the path can be disposed right after. w and h are
        // read once, so the region must be rebuilt after con is resized.
        graphicsPath = new GraphicsPath();
        graphicsPath.StartFigure();
        graphicsPath.AddPolygon(pArrPoint);
        graphicsPath.CloseAllFigures();
        Region region = new Region(graphicsPath);
        graphicsPath.Dispose();
        con.Region = region;
    }
}
