/*
 * Provides a COM-visible front end whose public methods mostly forward to the static ClassData
 * class. List-returning calls build a fresh ClassDataList, let ClassData.Category or
 * ClassData.Search fill it, and return its ToList string. Because ClassData is static, all
 * instances share the state that OpenXML, PathAdd, PathRemove, SetRoot and ResetSearch act on.
 * Call order therefore matters: each navigation call changes that shared state before the list is
 * rebuilt.
 */
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ClassLibraryMIVERO
{
    [ComVisible(true)]
    public class MiveroQuery : ImyQuery
    {


        [DllImport("user32")]
        private static extern int CallWindowProc(int lpPrevWndFunc,
            int hWnd, int Msg, int wParam, int lParam);

        public string GetInfo()
        {
            string info = "MiveroQuery OK v.1";
            return info;
        }

        public int GetQuery(int hwnd, string key)
        {
            return 1;
        }

        public int SetCallBack(int fAddress)
        {
            return 0;
        }
        
        /// <summary>
        /// The key argument is ignored. Every call reloads dokumenty.xml and lists with selection
        /// 0. Unlike DataOpen, the bool returned by OpenXML is discarded here.
        /// </summary>
        public string DataQuery( string key )
        {
            ClassDataList xmllist = new ClassDataList();
            // dokumenty.xml in the user's Documents folder (c:\Users\standard\Documents for the user "standard").
            ClassData.OpenXML(System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), "dokumenty.xml"));
            ClassData.Category(xmllist, 0);
            return xmllist.ToList();
        }

        /// <summary>
        /// Returns OpenXML's result unchanged, so a caller that gets false can read
        /// ClassData.ErrorMessage through GetErrorMessage.
        /// </summary>
        public bool DataOpen( string xmlname  )
        {
            
            bool bRes = false;
            Debug.WriteLine("CL_MIVERO.Call OpenXML...");
            bRes = ClassData.OpenXML(xmlname);
            return bRes;
        }

        public string GetErrorMessage ()
        {
            return ClassData.ErrorMessage;
        }

        /// <summary>
        /// A non-empty key goes to PathAdd, while an empty key calls SetRoot instead. Either way
        /// the list is rebuilt with Category using Sel rather than 0. For example, key "" with Sel
        /// 2 returns to the root and lists it with 2.
        /// </summary>
        public string OnListSelection(string key, int Sel)
        {
            if (key.Length > 0) {
              ClassData.PathAdd(key);
            }
            else {
                ClassData.SetRoot();
            }
            ClassDataList xmllist = new ClassDataList();
            ClassData.Category(xmllist, Sel);            
            return xmllist.ToList();
        }

        public string RefreshList()
        {
            Debug.WriteLine("CL_MIVERO.RefreshList");
            //uvodni plnici rutina, pro plneni prave platneho seznamu
            ClassData.ResetSearch();
            ClassDataList xmllist = new ClassDataList();
            ClassData.Category(xmllist, 0);
            return xmllist.ToList();
        }

        public string LevelUp()
        {
            // PathRemove runs first, so the list built below reflects the shortened path, always
            // with selection 0.
            ClassData.PathRemove();
            ClassDataList xmllist = new ClassDataList();
            ClassData.Category(xmllist, 0);
            return xmllist.ToList();
        }
        
        public string GetPath()
        {
            return ClassData.GetPath();
        }

        public int ListContext()
        {
            return ClassData.ListContext();
        }

        public string SelectedTitleDetails(int Sel, string id)
        {
            return ClassData.SelectedTitleDetails( Sel, id );
        }

        public string SelectedTitleDownload(int Sel, string id)
        {
            return ClassData.SelectedTitleDownload(Sel, id);
        }

        public string SelectedTitleFields(int Sel, string id )
        {
            return ClassData.SelectedTitleFields(Sel, id);
        }

        public void SetPubRefDate (string refDate )
        {
            ClassData.SetPubRefDate(refDate);
        }

        public string Search(string nazev, string autor, string anotace, string rok_vydani, string nakladatelstvi, string misto_vydani, string isbn, string nazev_v_puvodnim_jazyce, string klicova_slova, string vse)
        {
 
            // Each of the ten criteria is passed on unchanged, with the list last so that
            // ClassData.Search fills it before ToList is called.
            ClassDataList xmllist = new ClassDataList();
            ClassData.Search(nazev, autor, anotace, rok_vydani, nakladatelstvi, misto_vydani, isbn, nazev_v_puvodnim_jazyce, klicova_slova, vse, xmllist);
            return xmllist.ToList();
        }

        public bool IsFree(int Sel, string id)
        {
            return ClassData.IsFree(Sel, id);
        }
        
        public string GetLastPathKey()
        {
            return ClassData.GetLastPathKey();
        }
 
    }

 
}
