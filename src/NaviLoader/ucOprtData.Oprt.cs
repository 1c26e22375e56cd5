/*
 * Handles the data page's choices and its three operations: downloading from the server, restoring
 * from the PC onto the phone, and deleting from the phone. All state lives in the shared
 * Module1.g_pstDataInfo array in flat province-then-cities order. Each entry holds one selection
 * state per list: list 0 for download, list 1 for restore and delete, with m_nCheck picking the
 * list. Clicks change states, CountCheck recomputes provinces and the root, and ChangeNodeState
 * refreshes the tree. Each operation runs on a worker thread that shares m_pLoad with the UI;
 * progress and errors return as WM_OprtMsg to DealMessage, and the end returns by Invoke to a
 * Close method.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using WinControls.ListView;
using WinControls.ListView.Collections;

namespace NaviLoader
{
    public partial class ucOprtData
    {
        /// <summary>
        /// Allocated once and reused, with NewLoad clearing it at the start of each operation.
        /// DealMessage reads its text.
        /// </summary>
        private unsafe CGDLoad*   m_pLoad = null;        // 下载、恢复、删除共用的进度记录
        /// <summary>
        /// The denominator of DealMessage's percentage. A value of 0 shows 100%.
        /// </summary>
        private Int64             m_nTotalSize;          // 本次操作的数据总量
        /// <summary>
        /// Start time for the speed shown by DealMessage.
        /// </summary>
        private DateTime          m_dtStart;             // 本次操作的开始时间

        #region 显示数据
        /// <summary>
        /// 0 shows the map update page, 1 and 2 the data manage page (restore and delete).
        /// </summary>
        unsafe public void ShowData(Int32 nOperate)
        {
            tagGDDataVer* pstSub;
            TreeListNode  stNode, stProvince = null;
            char*         szInfo = stackalloc char[32];
            Int32         i, nCnt;

            // Both 1 and 2 use list 1. m_nCheck then names the list read by all the choice code.
            m_nOperate = nOperate == 0 ? 0 : 1;
            m_nCheck   = m_nOperate;
            btn_Load.Visible   = m_nOperate == 0;
            btn_Update.Visible = m_nOperate != 0;
            btn_Del.Visible    = m_nOperate != 0;
            UnShowPrg();

            tree_DataVer.BeginUpdate();
            m_stRootNodes.Clear();
            // With no list yet, this shows the wait text while a read runs (empty text otherwise)
            // and leaves the tree empty.
            if (Module1.g_pstDataInfo == null)
            {
                lbl_DataVer.Text = CGDeal.g_bCheckData != 0 ? "正在获取地图数据信息，请稍候..." : "";
                chk_All.CheckState = CheckState.Unchecked;
                tree_DataVer.EndUpdate();
                return;
            }

            pstSub = Module1.g_pstDataInfo->pstSub;
            nCnt   = Module1.g_pstDataInfo->nSubCnt;
            lbl_DataVer.Text = Module1.GetVerInfo(0, Module1.g_pstDataInfo->szVer, szInfo, 32) != 0 ? "最新版本号：" + new String(szInfo) : "";
            CountCheck();
            // Tag is the entry's index in the array. A city joins the last non-city entry, and a
            // city before any such entry becomes a root node. E.g. types 1, 2, 2, 1, 2 give two
            // roots, one with two cities and one with one city.
            for (i = 0; i < nCnt; i++)
            {
                stNode = new TreeListNode();
                stNode.Tag = i;
                stNode.SubItems.Add(SizeText(pstSub[i].nSize));
                if (pstSub[i].nType == 2 && stProvince != null)
                {
                    stProvince.Nodes.Add(stNode);
                }
                else
                {
                    m_stRootNodes.Add(stNode);
                    stProvince = stNode;
                }
            }
            // Node states are set once all nodes exist and after CountCheck, so provinces show
            // their counted state.
            for (i = 0; i < nCnt; i++) ChangeNodeState(i);
            tree_DataVer.EndUpdate();

            // The root state 0, 1 or 2 matches CheckState Unchecked, Checked and Indeterminate.
            chk_All.CheckState = (CheckState)Module1.g_pstDataInfo->nSelSt[m_nCheck];
            ShowTotalSize();
        }

        /// <summary>
        /// Sizes below 1 MiB are shown in K, larger ones in M, with one decimal. E.g. 512000 gives
        /// "500.0 K" and 3145728 gives "3.0 M".
        /// </summary>
        static String SizeText(Int64 nSize)
        {
            if (nSize < 1024 * 1024) return (nSize / 1024.0).ToString("0.0") + " K";
            return (nSize / 1048576.0).ToString("0.0") + " M";
        }

        /// <summary>
        /// The bytes of the chosen entries in list nLoc; bSame counts those the phone already has too.
        /// </summary>
        unsafe Int64 ChosenSize(Int32 nLoc, Int32 bSame)
        {
            tagGDDataVer* pstSub = Module1.g_pstDataInfo->pstSub;
            Int64 nSize = 0;
            for (Int32 i = 0; i < Module1.g_pstDataInfo->nSubCnt; i++)
            {
                // Provinces have no version and are skipped. With bSame 0, entries in data state 1
                // are left out as well.
                if (pstSub[i].szVer[0] != 0 && pstSub[i].nSelSt[nLoc] != 0 && (bSame != 0 || pstSub[i].nDataState != 1))
                    nSize += pstSub[i].nSize;
            }
            return nSize;
        }

        unsafe void ShowTotalSize()
        {
            lbl_TotalSize.Visible = m_nOperate == 0;
            lbl_TotalSize.Text = "总计下载大小：" + SizeText(ChosenSize(0, 0));
        }
        #endregion 显示数据

        #region 选择数据
        /// <summary>
        /// E.g. 0 of 3 gives 0, 3 of 3 gives 1, and 2 of 3 gives 2.
        /// </summary>
        static Int32 SelState(Int32 nSel, Int32 nAll)
        {
            return nSel == 0 ? 0 : (nSel == nAll ? 1 : 2);
        }

        /// <summary>
        /// Sets each province's and the root's choice in the current list from its cities: 0 none,
        /// 1 all, 2 part. Entries without a version are provinces, which hold no data themselves.
        /// </summary>
        unsafe void CountCheck()
        {
            tagGDDataVer* pstSub = Module1.g_pstDataInfo->pstSub;
            Int32 nCnt = Module1.g_pstDataInfo->nSubCnt;
            Int32 i, nHead = -1, nAll = 0, nSel = 0, nHeadAll = 0, nHeadSel = 0;

            // The loop runs to nCnt inclusive. The extra step stores the last head's state before
            // leaving.
            for (i = 0; i <= nCnt; i++)
            {
                if (i == nCnt || pstSub[i].nType != 2)
                {
                    // A head with no versioned entries keeps its state. E.g. with a province at 0
                    // and cities at 1 and 2, only 2 chosen, the next head or nCnt stores
                    // SelState(1, 2) = 2 at 0.
                    if (nHead >= 0 && nHeadAll > 0) pstSub[nHead].nSelSt[m_nCheck] = SelState(nHeadSel, nHeadAll);
                    if (i == nCnt) break;
                    nHead = i;
                    nHeadAll = nHeadSel = 0;
                }
                // A versioned entry counts for both the root and its head, so a versioned non-city
                // counts toward itself.
                if (pstSub[i].szVer[0] == 0) continue;
                nAll++;
                nHeadAll++;
                if (pstSub[i].nSelSt[m_nCheck] != 0)
                {
                    nSel++;
                    nHeadSel++;
                }
            }
            Module1.g_pstDataInfo->nSelSt[m_nCheck] = SelState(nSel, nAll);
        }

        /// <summary>
        /// Toggles a city, or a province with all its cities; bCount shows the new total.
        /// </summary>
        unsafe void NodeClick(TreeListNodeCollection stRootNodes, TreeListNode stNode, Int32 bCount)
        {
            if (m_bOperating != 0 || Module1.g_pstDataInfo == null) return;

            tagGDDataVer* pstSub = Module1.g_pstDataInfo->pstSub;
            Int32 nID = Convert.ToInt32(stNode.Tag);
            // An unchosen (0) or partly chosen (2) entry becomes chosen. Only a fully chosen one
            // is cleared.
            Int32 nState = pstSub[nID].nSelSt[m_nCheck] == 1 ? 0 : 1;

            pstSub[nID].nSelSt[m_nCheck] = nState;
            foreach (TreeListNode stCity in stNode.Nodes)
            {
                pstSub[Convert.ToInt32(stCity.Tag)].nSelSt[m_nCheck] = nState;
            }
            // The recount must follow the writes, so the province shows its cities' combined
            // state.
            CountCheck();
            ChangeNodeState(nID);
            foreach (TreeListNode stCity in stNode.Nodes)
            {
                ChangeNodeState(Convert.ToInt32(stCity.Tag));
            }
            chk_All.CheckState = (CheckState)Module1.g_pstDataInfo->nSelSt[m_nCheck];
            if (bCount != 0) ShowTotalSize();
        }

        /// <summary>
        /// -1 全选: all, or none when all are chosen; -2 反选: inverts each city.
        /// </summary>
        unsafe void AllClick(Int32 nType)
        {
            if (m_bOperating != 0 || Module1.g_pstDataInfo == null) return;

            tagGDDataVer* pstSub = Module1.g_pstDataInfo->pstSub;
            Int32 nCnt = Module1.g_pstDataInfo->nSubCnt, i;
            // For -1 the root decides: if everything is chosen, every entry is cleared; otherwise
            // every entry is chosen.
            Int32 nState = Module1.g_pstDataInfo->nSelSt[m_nCheck] == 1 ? 0 : 1;

            for (i = 0; i < nCnt; i++)
            {
                if (pstSub[i].szVer[0] == 0) continue;
                // Only versioned entries are written. Provinces get their state from CountCheck.
                pstSub[i].nSelSt[m_nCheck] = nType == -1 ? nState : (pstSub[i].nSelSt[m_nCheck] != 0 ? 0 : 1);
            }
            CountCheck();
            for (i = 0; i < nCnt; i++) ChangeNodeState(i);
            // Only the download list has a total to show.
            if (m_nOperate == 0) ShowTotalSize();
        }
        #endregion 选择数据

        #region 数据操作
        /// <summary>
        /// Readies the progress record: window and WM_OprtMsg, the phone's stop flag cleared.
        /// </summary>
        unsafe void NewLoad()
        {
            // Allocated only the first time. memset and the constructor then reset it for each
            // operation.
            if (m_pLoad == null) m_pLoad = (CGDLoad*)Module1.@new((uint)sizeof(CGDLoad));
            Module1.memset(m_pLoad, 0, (uint)sizeof(CGDLoad));
            Module1.CGDLoadConstruct(m_pLoad);
            *(int*)m_pLoad = (int)(nint)CGDeal.g_hMainWnd;
            *(int*)((nint)m_pLoad + 4) = frmMainWnd.WM.WM_OprtMsg;
            Module1.CGDLoadSetShow(m_pLoad, 1);
            // The phone's counters and stop flag start from 0 for this operation.
            CGDeal.g_pDevice->nDoneSize = 0;
            CGDeal.g_pDevice->nCurSize = 0;
            CGDeal.g_pDevice->bStop = 0;
            m_dtStart = DateTime.Now;
        }

        unsafe void SetInfo(String strInfo)
        {
            fixed (char* szInfo = strInfo)
            {
                Module1.CGDLoadSetInfo(m_pLoad, szInfo, 1);
            }
        }

        /// <summary>
        /// The text goes to the message box through WM_OprtMsg with lParam 0.
        /// </summary>
        unsafe void ShowError(String strError)
        {
            fixed (char* szInfo = strError)
            {
                Module1.CGDLoadSetInfo(m_pLoad, szInfo, 0);
            }
            // SendMessage waits until the main window has handled the message, so the box is shown
            // before the worker goes on.
            Module1.SendMessage(CGDeal.g_hMainWnd, frmMainWnd.WM.WM_OprtMsg, 0u, 0);
        }

        unsafe void ShowPrg(String strInfo, String strCancel)
        {
            lbl_Info.Text         = strInfo;
            lbl_Info.Visible      = true;
            lbl_TotalSize.Visible = true;
            lbl_Speed.Text        = "";
            lbl_Speed.Visible     = true;
            lbl_Percent.Text      = "0.0%";
            lbl_Percent.Visible   = true;
            btn_Cancel.Text       = strCancel;
            btn_Cancel.Enabled    = true;
            pic_Prg.Width         = 0;
            pic_Prg.Visible       = true;
        }

        /// <summary>
        /// szFolder\file of the entry, in szPath.
        /// </summary>
        unsafe char* DataFile(char* szPath, char* szFolder, tagGDDataVer* pstDataVer)
        {
            // Writes folder, a backslash and the file name into szPath and returns szPath. E.g.
            // folder C:\Map and file bj.dat give C:\Map\bj.dat in the caller's 520-char buffer.
            fixed (char* szSep = "\\")
            {
                Module1.wcscat(Module1.wcscpy(szPath, szFolder), szSep);
            }
            return Module1.wcscat(szPath, pstDataVer->szFile);
        }

        /// <summary>
        /// Downloads each chosen entry into the PC MapData folder; what came is then restored onto
        /// the phone by CloseLoadWeb.
        /// </summary>
        unsafe void LoadWebThread()
        {
            tagGDDataVer* pstSub = Module1.g_pstDataInfo->pstSub;
            Int32  nCnt = Module1.g_pstDataInfo->nSubCnt, nID;
            char*  szFile = stackalloc char[520];

            NewLoad();
            // Step 1 makes DealMessage count progress as g_nPreSize plus the running download.
            m_OnStep     = 1;
            m_bLoadWeb   = 0;
            // The total covers only chosen entries the phone doesn't already have (bSame 0).
            m_nTotalSize = ChosenSize(0, 0);
            fixed (char* szPcPath = CGDeal.g_stAppStr.strMapData)
            {
                Module1.PcCreateFolder(szPcPath);
                // Ends on cancel, or when GetOperateID finds no chosen entry in list 0.
                while (CGDeal.g_pDevice->bStop == 0 && Module1.GetOperateID(pstSub, nCnt, 0, &nID) != 0)
                {
                    SetInfo("正在下载：" + new String(pstSub[nID].chName));
                    if (Module1.CGDLoadDownLoad(m_pLoad, pstSub[nID].szUrl, DataFile(szFile, szPcPath, pstSub + nID)) == 0)
                    {
                        // A cancel makes the download fail too, and in that case the error is not
                        // shown.
                        if (CGDeal.g_pDevice->bStop == 0) ShowError("下载失败：" + new String(pstSub[nID].chName));
                        break;
                    }
                    // Records the PC copy with the server version. The entry is then chosen in
                    // list 1, the restore list, so it can be restored onto the phone afterwards.
                    Module1.SetDataVer(szPcPath, pstSub + nID, pstSub[nID].szVer);
                    pstSub[nID].nSelSt[1] = 1;
                    Module1.ChangeCheck(pstSub, nCnt, 0, nID);
                    // Adds the finished file, so the next file's progress starts from it.
                    Module1.g_nPreSize += pstSub[nID].nSize;
                    m_bLoadWeb = 1;
                }
            }
            // 取消后不再恢复到手机
            if (CGDeal.g_pDevice->bStop != 0) m_bLoadWeb = 0;
            // Cleared once the outcome has been taken into m_bLoadWeb.
            CGDeal.g_pDevice->bStop = 0;
            // CloseLoadWeb runs on the UI thread, and Invoke waits for it.
            this.Invoke(new MethodInvoker(CloseLoadWeb));
        }

        unsafe void ClickLoadLoc()
        {
            Int32 nID;
            // If nothing is chosen in list 1, this stops before the page is locked.
            if (Module1.GetOperateID(Module1.g_pstDataInfo->pstSub, Module1.g_pstDataInfo->nSubCnt, 1, &nID) == 0)
            {
                CGDeal.ShowMsg("您还未选数据，请选择！", 1);
                return;
            }
            // Locks the choices: NodeClick and AllClick return while m_bOperating is set.
            m_bOperating = 1;
            m_OnStep     = 2;
            ShowPrg("正在恢复数据...", "取消恢复");
            m_tUpdate = new Thread(new ThreadStart(LoadLocThread));
            m_tUpdate.Start();
        }

        /// <summary>
        /// Copies each chosen entry from the PC MapData folder into the phone's data folder.
        /// </summary>
        unsafe void LoadLocThread()
        {
            // The phone is taken once into a local, and the whole loop uses it.
            CDevice*      pDevice = CGDeal.g_pDevice;
            tagGDDataVer* pstSub = Module1.g_pstDataInfo->pstSub;
            Int32         nCnt = Module1.g_pstDataInfo->nSubCnt, nID;
            char*         szFrom = stackalloc char[520];
            char*         szTo = stackalloc char[520];

            NewLoad();
            // The total covers list 1 entries the phone doesn't already have.
            m_nTotalSize = ChosenSize(1, 0);
            fixed (char* szPcPath = CGDeal.g_stAppStr.strMapData)
            {
                Module1.CUDiskCreateFolder((CUDisk*)pDevice, pDevice->szPath);
                while (pDevice->bStop == 0 && Module1.GetOperateID(pstSub, nCnt, 1, &nID) != 0)
                {
                    SetInfo("正在恢复：" + new String(pstSub[nID].chName));
                    // The last argument, 0, lets an existing file on the phone be overwritten. A
                    // failure shows the error and ends the loop.
                    if (Module1.CopyFile(DataFile(szFrom, szPcPath, pstSub + nID), DataFile(szTo, pDevice->szPath, pstSub + nID), 0) == 0)
                    {
                        ShowError("恢复失败：" + new String(pstSub[nID].chName));
                        break;
                    }
                    // The phone gets the PC copy's version, read into szPcVer.
                    Module1.GetPCDataVer(szPcPath, pstSub + nID, pstSub[nID].szPcVer);
                    Module1.SetDataVer(pDevice->szPath, pstSub + nID, pstSub[nID].szPcVer);
                    Module1.ChangeCheck(pstSub, nCnt, 1, nID);
                    pDevice->nDoneSize += pstSub[nID].nSize;
                    Module1.CGDLoadNotify(m_pLoad);
                }
                // Reset before CheckDataVer re-reads the states of every entry for the page.
                pDevice->bStop = 0;
                Module1.CheckDataVer(pDevice, szPcPath, pDevice->szPath, pstSub, nCnt);
            }
            this.Invoke(new MethodInvoker(CloseLoadLoc));
        }

        unsafe void ClickDel()
        {
            // The root state of the current list is 0 only when no versioned entry is chosen.
            if (Module1.g_pstDataInfo->nSelSt[m_nCheck] == 0)
            {
                CGDeal.ShowMsg("您还未选数据，请选择！", 1);
                return;
            }
            // Two buttons are shown, and a return of 0 means the user declined.
            if (CGDeal.ShowMsg("确定要删除手机上选中的数据吗？", 2) == 0) return;

            // 2 marks the operation as a delete.
            m_nOperate   = 2;
            m_bOperating = 1;
            m_OnStep     = 2;
            ShowPrg("正在删除数据...", "取消删除");
            m_tUpdate = new Thread(new ThreadStart(DelThread));
            m_tUpdate.Start();
        }

        /// <summary>
        /// Deletes each chosen entry's file and version from the phone.
        /// </summary>
        unsafe void DelThread()
        {
            CDevice*      pDevice = CGDeal.g_pDevice;
            tagGDDataVer* pstSub = Module1.g_pstDataInfo->pstSub;
            Int32         nCnt = Module1.g_pstDataInfo->nSubCnt, i;
            char*         szFile = stackalloc char[520];

            NewLoad();
            // bSame 1 makes chosen entries in data state 1 count too.
            m_nTotalSize = ChosenSize(1, 1);
            for (i = 0; i < nCnt && pDevice->bStop == 0; i++)
            {
                // Provinces and unchosen entries are skipped. The stop flag is tested before each
                // file.
                if (pstSub[i].szVer[0] == 0 || pstSub[i].nSelSt[1] == 0) continue;
                SetInfo("正在删除：" + new String(pstSub[i].chName));
                Module1.CUDiskDeleteFile((CUDisk*)pDevice, DataFile(szFile, pDevice->szPath, pstSub + i));
                // A null version clears the entry's recorded version on the phone.
                Module1.SetDataVer(pDevice->szPath, pstSub + i, null);
                Module1.ChangeCheck(pstSub, nCnt, 1, i);
                pDevice->nDoneSize += pstSub[i].nSize;
                Module1.CGDLoadNotify(m_pLoad);
            }
            pDevice->bStop = 0;
            fixed (char* szPcPath = CGDeal.g_stAppStr.strMapData)
            {
                Module1.CheckDataVer(pDevice, szPcPath, pDevice->szPath, pstSub, nCnt);
            }
            this.Invoke(new MethodInvoker(CloseDel));
        }

        /// <summary>
        /// 取消: the download's request is closed and the phone's stop flag set; the running
        /// operation ends at its next step.
        /// </summary>
        unsafe void AbortOperate()
        {
            // Closing the request ends a running download, and bStop ends the loops between files.
            if (m_pLoad != null) Module1.CGDLoadCancel(m_pLoad);
            if (CGDeal.g_pDevice != null) CGDeal.g_pDevice->bStop = 1;
        }

        /// <summary>
        /// WM_OprtMsg: lParam 1 is progress, 0 an error; the text is read from the progress record.
        /// </summary>
        unsafe public void DealMessage(Int32 wParam, Int32 lParam)
        {
            // Returns at once if no operation has run yet.
            if (m_pLoad == null) return;

            String strInfo = new String(Module1.CGDLoadGetInfo(m_pLoad));
            if (lParam == 0)
            {
                CGDeal.ShowMsg(strInfo, 1);
                return;
            }
            // For a download, done is finished files plus this file's progress; for restore and
            // delete, it is the phone's done count.
            Int64  nDone = m_OnStep == 1 ? Module1.g_nPreSize + Module1.CGDLoadGetProgress(m_pLoad) : Module1.CDeviceGetDataSize(CGDeal.g_pDevice);
            // E.g. 5242880 done of 20971520 gives 25.0% and a bar a quarter of pnl_Prg's width.
            // The cap keeps the bar inside the panel, and a total of 0 shows 100%.
            double dPercent = m_nTotalSize > 0 ? Math.Min(nDone * 100.0 / m_nTotalSize, 100.0) : 100.0;
            double dSeconds = (DateTime.Now - m_dtStart).TotalSeconds;

            lbl_Info.Text      = strInfo;
            lbl_Percent.Text   = dPercent.ToString("0.0") + "%";
            pic_Prg.Width      = (int)(pnl_Prg.Width * dPercent / 100.0);
            // E.g. 1024000 bytes after 10 s gives 100.0 K/s. The speed shows 0 until some time has
            // passed.
            lbl_Speed.Text     = "速度：" + (dSeconds > 0 ? nDone / 1024.0 / dSeconds : 0.0).ToString("0.0") + " K/s";
            lbl_TotalSize.Text = (m_OnStep == 1 ? "总计下载大小：" : "总计大小：") + SizeText(m_nTotalSize);
        }
        #endregion 数据操作
    }
}
