/*
 * Hosts the base-data panel: a tree of provinces and their cities with three-state selection
 * icons, label-styled buttons for download, restore and delete, and a progress strip with speed,
 * percentage and time labels. Button and checkbox clicks lead to operations that read the native
 * record array behind Module1.g_pstDataInfo. The nSelSt slot chosen by m_nCheck drives both the
 * node icons and the select-all box. m_bOperating gates new operations: a download sets it and
 * runs on a worker thread, and CloseLoadWeb then either refreshes the tree or goes straight on to
 * a local restore when data was fetched.
 */
using System;
using System.Windows.Forms;
using NaviLoader;
using WinControls.ListView.EventArgClasses;
using WinControls.ListView;
using System.Drawing;
using WinControls.ListView.Collections;
using System.Threading;

namespace NaviLoader
{
    public partial class ucOprtData : UserControl
    {
        private Font              m_fontDataVer;
        /// <summary>
        /// Same collection as tree_DataVer.Nodes, one node per province; each node's Tag is used as
        /// its record index into g_pstDataInfo-&gt;pstSub.
        /// </summary>
        private TreeListNodeCollection m_stRootNodes;
        private Int32             m_nOperate;            // 基础数据操作类型：-1-尚未初始化; 0-下载; 1-恢复; 2-删除
        private Int32             m_nDataStart;
        /// <summary>
        /// Also picks which slot of every record's nSelSt is shown as node icons and as the
        /// select-all state.
        /// </summary>
        private Int32             m_nCheck;              // 数据选择信息记录号,0-下载；1-恢复
        private Int32             m_OnStep;              // 0-检测服务器数据；1-下载服务器数据；2-恢复本地数据
        /// <summary>
        /// Set to 1 before work starts and cleared by the Close* methods; while nonzero,
        /// ucOprtData_MouseClick ignores Load, Restore and Delete.
        /// </summary>
        private Int32             m_bOperating=0;        // 1-正在执行数据操作指令；0-无数据操作指令执行
        private Int32             m_bLoadWeb=0;          // 1-已经下载了数据；0-尚未下载数据
        Thread                    m_tUpdate=null;

        # region 用户控件自我初始化
        public ucOprtData()
        {
            InitializeComponent();

            // 三种选择状态的图片：0-未选；1-全选；2-部分选择
            img_Check = new ImageList();
            // The image order must match the nSelSt values, because SetImageIdx uses those values
            // directly as image indexes.
            img_Check.ImageSize = new Size(16, 16);
            img_Check.Images.AddRange(new Image[] { CGDeal.g_imgPic[21], CGDeal.g_imgPic[22], CGDeal.g_imgPic[23] });
            tree_DataVer.SmallImageList = img_Check;
            m_stRootNodes = tree_DataVer.Nodes;
            // Reuses the leave handler to give the three label buttons their normal, unhovered
            // background.
            ucOprtData_MouseLeave(btn_Load, null);
            ucOprtData_MouseLeave(btn_Update, null);
            ucOprtData_MouseLeave(btn_Del, null);
            pnl_Prg.BackgroundImage = CGDeal.g_imgPic[24];
            pic_Prg.BackgroundImage = CGDeal.g_imgPic[0];
        }
        #endregion 用户控件自我初始化

        #region 设置节点改变状态
        static void SetImageIdx  (TreeListNode node, Int32 nIdx)
        {
            // Both indexes are set so the icon stays the same when the row is selected.
            node.ImageIndex         = nIdx;
            node.SelectedImageIndex = nIdx;
        }

        unsafe void ChangeNodeState(Int32 nFootID)
        {
            TreeListNode stDataNode, stSubDataNode;
            String       strDataName;
            tagGDDataVer*  pstDataVer;
            Int32        nIdx, i, j, nTemp, nCityID;
            UInt32       uiStatus;

            TreeListNodeCollection stCityNodes = null;
            stSubDataNode = null; stDataNode = null;
            strDataName = null;
            nCityID = 0;


            if (nFootID < 0 || m_stRootNodes == null) return;

            for (stCityNodes = m_stRootNodes, j = 0; j < stCityNodes.Count; ++ j )
            {
                // Provinces are searched first, then their cities. On a match, j still holds the
                // province's index, and the icon refresh below relies on that for the parent.
                stSubDataNode = stCityNodes[j]; nCityID = Convert.ToInt32(stSubDataNode.Tag);
                if (nCityID == nFootID) { stDataNode = stSubDataNode; break; }

                for (nIdx = 0; nIdx < stSubDataNode.Nodes.Count; ++ nIdx )
                {
                    nTemp = Convert.ToInt32(stSubDataNode.Nodes[nIdx].Tag);
                    if (nTemp == nFootID) { stDataNode = stSubDataNode.Nodes[nIdx]; break; }
                }
                if (stDataNode != null) break;
            }

            // An ID with no node in the tree changes nothing.
            if (stDataNode == null) return;

            // The node Tag indexes pstSub directly, so it is bounds-checked: with nSubCnt 34, an
            // nFootID of 34 returns here.
            if (Module1.g_pstDataInfo->pstSub == null || Module1.g_pstDataInfo->nSubCnt <= nFootID) return;

            pstDataVer = Module1.g_pstDataInfo->pstSub + nFootID;

            strDataName = new String(pstDataVer->chName);
            // Only download and restore modes recolor and relabel; in delete mode the node is left
            // as it was.
            switch ( m_nOperate )
            {
            case 0:
            case 1:
                uiStatus = (UInt32)(pstDataVer->nDataState);

                // State 0 is green with a no-data-on-phone note, 1 black, 6 gray, and any other
                // value red with a new-data-on-server note.
                switch ( uiStatus )
                {
                case 0:
                    strDataName += "(手机没有数据)";
                    stDataNode.ForeColor = Color.Green; break;
                case 1:
                    stDataNode.ForeColor = Color.Black; break;
                case 6:
                    stDataNode.ForeColor = Color.Gray; break;
                default:
                    strDataName += "(服务器有新数据)";
                    stDataNode.ForeColor = Color.Red;   break;
                }
                stDataNode.Text      = strDataName;
                SetImageIdx(stDataNode, pstDataVer->nSelSt[m_nCheck]);

                // nCityID still holds the Tag of the province at slot j, so the parent gets that
                // record's selection icon; when the province itself matched, this is the same
                // record again.
                pstDataVer = Module1.g_pstDataInfo->pstSub + nCityID;
                SetImageIdx(stCityNodes[j], pstDataVer->nSelSt[m_nCheck]);
                break;
            }
        }
        #endregion 设置节点改变状态

        #region 复选框事件
        unsafe private void chk_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (sender.Equals(chk_All))  this.AllClick(-1);
                if (sender.Equals(chk_Invert)) AllClick(-2);
            }

            // The cast works because 0, 1 and 2 match Unchecked, Checked and Indeterminate; it
            // runs for every mouse button, not only left clicks.
            if (Module1.g_pstDataInfo != null) chk_All.CheckState = (CheckState)Module1.g_pstDataInfo->nSelSt[m_nCheck];
        }
        #endregion 复选框事件

        #region 树事件
        private void tree_DataVer_MouseClick(object sender, MouseEventArgs e)
        {
            ContainerListViewObject hitItem = null;
            if (e.Button != MouseButtons.Left) return;

            // Probing 20 px to the right finds the row even when the click lands in the icon
            // margin; the e.X < rect.X test below then handles only clicks in that margin.
            hitItem = this.tree_DataVer.GetItemAt(e.X + 20, e.Y);
            if (hitItem == null) return;

            int nCount;
            Rectangle rect = hitItem.Bounds;

            if (e.X < rect.X)
            {
                // NodeClick receives 1 in download mode and 0 in every other mode.
                if (m_nOperate == 0)
                    nCount = 1;
                else
                    nCount = 0;
                this.NodeClick(this.m_stRootNodes, (TreeListNode)hitItem, nCount);
            }
        }

        unsafe private void tree_DataVer_MouseDClick(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left) return;
        }

        private void tree_DataVer_AfterSelect(object sender, ContainerListViewEventArgs e)
        {
        }
        #endregion 树事件

        #region 获取基础数据加载状态

        #region 判断是否正在下载数据
        public Int32 IsLoadWebData()
        {
            // Returns 1 only during step 1 of a running download or restore, so a delete or the
            // restore step reports 0.
            if (m_bOperating == 1 && m_OnStep == 1 &&
                (m_nOperate == 0 || m_nOperate == 1)
                ) return 1;
            return 0;
        }
        #endregion 判断是否正在下载数据

        #region 操作是否执行
        public Int32 IsOperate()
        {
            return m_bOperating;
        }
        #endregion 操作是否执行

        #endregion 获取基础数据加载状态


        #region 按钮
        private void ucOprtData_MouseLeave(object sender, EventArgs e)
        {
            Label lbl=null;

            lbl = (Label)sender;

            // The cast assumes the handler is only attached to Labels, as the three buttons are.
            lbl.BackgroundImage = CGDeal.g_imgPic[10];
        }

        private void ucOprtData_MouseEnter(object sender, EventArgs e)
        {
            Label lbl = null;

            lbl = (Label)sender;

            lbl.BackgroundImage = CGDeal.g_imgPic[11];
        }

        private void ucOprtData_MouseClick(object sender, MouseEventArgs e)
        {
            // Cancel is handled before the busy check so it still works during an operation, and
            // it is disabled at once so it cannot be clicked twice.
            if (sender.Equals(btn_Cancel))
            {
                btn_Cancel.Enabled = false;
                AbortOperate();
            }
            if (m_bOperating != 0) return;

            if (sender.Equals(btn_Load))   this.ClickLoadWeb();
            if (sender.Equals(btn_Update)) this.ClickLoadLoc();
            if (sender.Equals(btn_Del))    this.ClickDel();
        }
        #endregion 按钮

        #region 取消操作
        void UnShowPrg()
        {
            lbl_Info.Visible    = false;
            lbl_TotalSize.Visible = false;
            lbl_Speed.Visible   = false; 
            pic_Prg.Visible     = false;
            lbl_Percent.Visible = false;
            btn_Cancel.Enabled  = false;
            // Resets the cancel caption for the next run; a mode outside 0 to 2 keeps the old
            // text.
            switch ( m_nOperate )
            {
            case 0:
            case 1:    btn_Cancel.Text="取消下载"; break;
            case 2:    btn_Cancel.Text="取消删除"; break;
            }
        }
        #endregion 取消操作


        #region 开始更新数据
        unsafe void ClickLoadWeb()
        {
            // A zero top-level selection state means nothing is chosen in this selection set, so
            // nothing starts.
            if (Module1.g_pstDataInfo->nSelSt[m_nCheck] == 0) { CGDeal.ShowMsg("您还未选数据，请选择！",1); return; }

            // Set on the UI thread before the worker starts, so a second click that arrives first
            // is still rejected.
            m_bOperating        = 1;
            lbl_Info.Text       ="正在检测服务器版本...";
            lbl_Info.Visible    =true;
            lbl_TotalSize.Text  = "";
            lbl_TotalSize.Visible = true;
            lbl_Speed.Text      = "";
            lbl_Speed.Visible   = true;
            lbl_Percent.Text    = "0.0%";
            lbl_Percent.Visible = true;

            btn_Cancel.Text     ="取消下载";
            btn_Cancel.Enabled  = true;

            // The progress baseline and bar width start from zero for each run.
            Module1.g_nPreSize = 0;
            pic_Prg.Width       = 0;
            pic_Prg.Visible     = true;

            m_tUpdate = new Thread(new ThreadStart(LoadWebThread));
            m_tUpdate.Start();
        }

        void CloseLoadWeb()
        {
            m_bOperating = 0;
            // The flag is cleared before ClickLoadLoc is called, so IsOperate reports 0 between
            // the two steps.
            if (m_bLoadWeb != 0)
            {
                this.UnShowPrg();
                m_OnStep=2;
                this.ClickLoadLoc();     // 自动开始更新数据
            }
            else
            {
                this.ShowData(m_nOperate);
            }
        }
        #endregion 开始更新数据

        #region 开始恢复数据
        void CloseLoadLoc()
        {
            m_bOperating=0;
            this.ShowData(m_nOperate);
        }
        #endregion 开始恢复数据

        #region 开始删除数据
        void CloseDel()
        {
            m_bOperating = 0;
            // A delete always refreshes the view in delete mode, whatever m_nOperate holds.
            this.ShowData(2);
        }
        #endregion 开始删除数据
    }
}
