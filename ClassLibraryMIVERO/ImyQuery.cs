/*
 * Declares a contract for a query component that opens XML data by name, moves through levels and
 * list selections, searches, and returns title details, fields, downloads and error text, plus a
 * delegate type for string callbacks.
 */
namespace ClassLibraryMIVERO
{
    public delegate int fCallBack(string mess);

    public interface ImyQuery
    {
        string GetInfo();
        int GetQuery(int hwnd, string key);
        /// <summary>
        /// Takes the callback as an int, not as an fCallBack value.
        /// </summary>
        int SetCallBack(int fAddress);
        string DataQuery(string key);
        bool DataOpen(string xmlname);
        string OnListSelection(string key, int Sel);
        string LevelUp();
        string GetPath();
        int ListContext();
        string SelectedTitleDetails(int Sel, string id);
        string SelectedTitleDownload(int Sel, string id);
        void SetPubRefDate(string refDate);
        string Search(string nazev, string autor, string anotace, string rok_vydani, string nakladatelstvi, string misto_vydani, string isbn, string nazev_v_puvodnim_jazyce, string klicova_slova, string vse);
        //metoda rozhodující zda titul je zdarma
        bool IsFree(int Sel, string id);
        string SelectedTitleFields(int Sel, string id);
        string RefreshList();
        string GetLastPathKey();
        string GetErrorMessage();
    }
}
