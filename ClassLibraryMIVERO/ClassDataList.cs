using System.Collections.Generic;
using System.Text;

namespace ClassLibraryMIVERO
{ 
    /// <summary>
    /// Holds entries in insertion order until Clear; ToList joins them into one string with a form
    /// feed after each entry.
    /// </summary>
    public class ClassDataList
    {
        // vytvoření objektu klasy System.Collections.Generic.List<string>
        List<string> items = new List<string>();

        // metoda přidající do objektu items typu string
        public void Add(string newItem)
        {
            items.Add(newItem);
        }

        // metoda mazající obsah proměnné items
        public void Clear()
        {
            items.Clear();
        }

        // metoda vracející řetězec, ve kterém jsou obsaženy jednotlivé položky (titles) proměnné items
        public string ToList()
        {
            // vy tvoření objektu třídy System.Text.StringBuilder
            StringBuilder sb = new System.Text.StringBuilder();
            // vytovření proměnné returnStr typu string
            string returnStr;

            // cyklus pro procházení všech položek objektu items
            foreach (string item in items)
            {
                sb.Append(item);
                // Every entry, including the last, is followed by character 12 (form feed), so two
                // entries "a" and "b" give "a\fb\f".
                sb.Append((char)12); // přidání na konec obsahu v objektu sb nový znak (převod čísla 12 na znak)
            }

            // With no items the StringBuilder is empty, so an empty string is returned.
            returnStr = sb.ToString(); // proměnné returnStr je přiřazena hodnota převedená metodou ToString() na hodnotu v objektu sb
            
            return returnStr; // návratová hodnota metody ToList()
        }
    }
}
