/*
 * Serves a document catalogue held in one XML file as a drill-down list and a search. OpenXML
 * loads the file. The keys the user has chosen are pushed onto Path with PathAdd and popped with
 * PathRemove, and Category reads the depth and the last keys to fill a ClassDataList with the next
 * level. For certain branches Category hands off to Category_Magazine, CreateNewList,
 * GetTitlesAtCurrentLevel or the two index builders. Whenever a level lists documents, their ids
 * go into LibEntries in the same sorted order as the strings shown, so a later index Sel maps back
 * to a document for details, download, fields or price. The flags bTitlesList and bSearchList
 * record what the last list held; they steer ListContext and Category's first branch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.Diagnostics;

namespace ClassLibraryMIVERO
{
    public static class ClassData
    {
        static List<string> cats = new List<string>();

        /// <summary>
        /// Author and keyword indexes are built on first use and then reused until OpenXML clears
        /// them.
        /// </summary>
        static List<string> Authors = new List<string>();
        /// <summary>
        /// Distinct keyword strings, split from every document's klicova_slova on ';' and trimmed,
        /// then sorted; filled on first use by CreateKeywordsIndex.
        /// </summary>
        static List<string> Keywords = new List<string>();


        /// <summary>
        /// Null until OpenXML succeeds, and null again after a failed load. Several methods query
        /// it without a null check, so a successful OpenXML must come before them.
        /// </summary>
        static XDocument xmlCatalog = null;

        /// <summary>
        /// Navigation stack of the list entries the user picked, root first. Its Count is the depth
        /// that Category and the index builders branch on. Element 0 is one of the top-level
        /// entries that Category lists at the root.
        /// </summary>
        static List<string> Path = new List<string>();
        static List<string> NewPubs = new List<string>();

        /// <summary>
        /// Set by Search while LibEntries holds search results. The next Category call then shows
        /// the picked result's details instead of navigating, and clears the flag. SetRoot and
        /// ResetSearch also clear it.
        /// </summary>
        static bool bSearchList = false;
        /// <summary>
        /// Set by each method that leaves a list of document titles in LibEntries. Category and the
        /// index builders clear it first, so only a level that lists titles sets it again.
        /// </summary>
        static bool bTitlesList = false;

        /// <summary>
        /// Reference date as text, parsed with DateTime.Parse under the current culture. Documents
        /// with a later datum_schvaleni count as new titles. When it is null or empty, Category
        /// leaves out the new-titles entry. SetPubRefDate replaces it.
        /// </summary>
        static string sRefTime = "1.7.2018";
        /// <summary>
        /// Holds the exception message of the last failed OpenXML; a later successful load does not
        /// reset it.
        /// </summary>
        public static string ErrorMessage = "";

        /// <summary>
        /// Element name of each document record; every query walks Root.Descendants of this name.
        /// </summary>
        const string s_doc = "dokument";
        /// <summary>
        /// Labels of the two index entries shown at the root and compared against Path[0] by
        /// Category and Search.
        /// </summary>
        const string s_rejstrik_slov = "rejstřík slov";
        const string s_rejstrik_autoru = "rejstřík autorů";



        /// <summary>
        /// One row of the current title list: the text shown, the document id used to look up
        /// details, and a release date that only Category_Magazine sorts by.
        /// </summary>
        private class LibEntry
        {
            public LibEntry(string t, string i, DateTime r)
            {
                Title = t;
                Id = i;
                Release = r;
            }
            public string Title { get; set; }
            public string Id { get; set; }
            public DateTime Release { get; set; }
        }

        /// <summary>
        /// Rows of the most recently shown title list, in display order, so list position Sel is
        /// the same position here. Each lister clears and refills it; the detail levels only read
        /// it and expect Sel to lie within it.
        /// </summary>
        static List<LibEntry> LibEntries = new List<LibEntry>();
        /// <summary>
        /// Reports what the last list held: 2 when bTitlesList is set, else 4 when bSearchList is
        /// set, else 1. Because titles are checked first, 2 wins when both flags are set.
        /// </summary>
        public static int ListContext() //1:categories 2:titles 4:search
        {
            if (bTitlesList)
            {
                Debug.WriteLine("CL_MIVERO.ListContext 2");
                return 2;
            }

            if (bSearchList)
            {
                Debug.WriteLine("CL_MIVERO.ListContext 4");
                return 4;
            }


            Debug.WriteLine("CL_MIVERO.ListContext 1");
            return 1;
        }

        /// <summary>
        /// Loads the catalogue and resets navigation. If loading fails, the error text goes to
        /// ErrorMessage, no catalogue stays loaded and the result is false.
        /// </summary>
        public static bool OpenXML(string FileName)
        {
            // Navigation and both cached indexes are cleared before the load is tried, so they are
            // reset even when it fails; LibEntries and the list flags are left as they are.
            Path.Clear();
            Authors.Clear();
            Keywords.Clear();

            try
            {
                xmlCatalog = XDocument.Load(FileName);
            }

            catch (Exception ex)
            {
                // The catalogue is nulled on failure, so the return value below is false.
                ErrorMessage = ex.Message;
                xmlCatalog = null;
            }


            return xmlCatalog != null;
        }

        /// <summary>
        /// Returns the top key of Path, or an empty string at the root.
        /// </summary>
        public static string GetLastPathKey()
        {
            string str = "";

            if (ClassData.Path.Count > 0) str = ClassData.Path.ElementAt(ClassData.Path.Count - 1);

            return str;
        }
        /// <summary>
        /// Joins the keys, each followed by one space, so ["kniha", "Vše"] gives "kniha Vše " with
        /// a trailing space; an empty Path gives "".
        /// </summary>
        public static string GetPath()
        {
            StringBuilder sb = new StringBuilder();


            foreach (var p in ClassData.Path)
            {
                sb.Append(p);
                sb.Append(' ');
            }

            return sb.ToString();
        }

        /// <summary>
        /// Fills lb for the keyword index by depth. With one key it lists every distinct keyword;
        /// once a keyword is pushed (depth 2) it lists the titles of the documents containing it
        /// and stores them in LibEntries; at depth 3 it shows title and annotation of entry Sel. It
        /// appends to lb without clearing it.
        /// </summary>
        public static void CreateKeywordsIndex(ClassDataList lb, int Sel)
        {
            List<string> ls = new List<string>();

            bTitlesList = false;
            Debug.WriteLine("Keywords " + Path.Count.ToString());
            // Depth 3: Sel indexes the LibEntries built at depth 2. Path[2] only appears in the
            // debug output.
            if (Path.Count == 3)
            {
                var Q_Keyw = from t in xmlCatalog.Root.Descendants(s_doc)
                             where t.Element("id-dokumentu").Value.Equals(LibEntries.ElementAt(Sel).Id)
                             select new { title = t.Element("nazev").Value, authors = t.Element("autori").Value,anot = t.Element("anotace").Value };

                Debug.WriteLine("---- Search for CAT " + ClassData.Path.ElementAt(2) + " " + Q_Keyw.Count().ToString());

                foreach (var q in Q_Keyw)
                {
                    ls.Add( q.title + "  " + q.anot);                    
                }
                foreach (var s in ls)
                {
                    lb.Add(s);                    
                }
            }
            else if (Path.Count == 2)
            {
                // Path[1] is the keyword picked at depth 1. The match is a case-sensitive
                // substring test, so a keyword "art" also matches a document whose klicova_slova
                // contains "smart".
                var keyword = Path.ElementAt(1);

                var Q_Keyw = from t in xmlCatalog.Root.Descendants(s_doc)
                             where t.Element("klicova_slova").Value.Contains(keyword)
                             select new { title = t.Element("nazev").Value, authors = t.Element("autori").Value, id = t.Element("id-dokumentu").Value };

                Debug.WriteLine("---- Search for CAT " + keyword + " " + Q_Keyw.Count().ToString());
                
                LibEntries.Clear();
                foreach(var q in Q_Keyw)
                {
                    // The release date is a fixed value here; this list is ordered by title only.
                    LibEntries.Add(new LibEntry(q.title, q.id, DateTime.Parse("1.1.1900")));
                }

                // The list is sorted by title with string.Compare (culture-sensitive), and lb is
                // filled from it afterwards, so list index Sel and LibEntries index agree.
                LibEntries.Sort((x, y) => string.Compare(x.Title, y.Title));

                foreach (var le in LibEntries)
                {
                    lb.Add(le.Title);
                }

                // Marks the list as titles, so ListContext reports 2 until the next lister clears
                // the flag.
                bTitlesList = true;
            }
            else
            {
                // Any other depth lists the keyword index itself. It is reused from the cache when
                // filled, and only OpenXML clears that cache.
                if (Keywords.Count > 0)
                {
                    Debug.WriteLine("Keywords listing");
                    foreach (var kw in Keywords)
                    {
                        lb.Add(kw);
                    }
                }
                else
                {
                    // With no catalogue loaded, nothing is added.
                    if (xmlCatalog != null)
                    {
                        var Q_Keyw = from t in xmlCatalog.Root.Descendants(s_doc)
                                     select new { keywords = t.Element("klicova_slova").Value };

                        List<string> LL = new List<string>();

                        foreach (var q in Q_Keyw)
                        {

                            string s = q.keywords;

                            // A field "a; b" becomes "a" and "b" after Trim. A trailing ';' yields
                            // an empty string, which is kept as an entry.
                            if (s.Contains(";"))
                            {
                                string[] P = s.Split(';');

                                foreach (var p in P)
                                {
                                    LL.Add(p.Trim());
                                }
                            }
                            else
                            {
                                LL.Add(s.Trim());
                            }
                        }
                        // Distinct compares exactly, so "Art" and "art" both stay. Sort runs after
                        // Distinct, which leaves no duplicates to sort.
                        Keywords = LL.Distinct().ToList();
                        Keywords.Sort();

                        if (Keywords.Count > 0)
                        {
                            foreach (var kw in Keywords)
                            {
                                lb.Add(kw);
                            }

                        }

                    }
                }
            }
        }
        /// <summary>
        /// Same three-depth scheme as CreateKeywordsIndex, over the autori field. Depth 1 lists
        /// distinct authors, depth 2 lists titles by the picked author into LibEntries, and depth 3
        /// shows title and annotation of entry Sel; it also appends to lb without clearing it.
        /// </summary>
        public static void CreateAuthorsIndex(ClassDataList lb,int Sel)
        {
            List<string> ls = new List<string>();

            bTitlesList = false;
            if (Path.Count == 3)
            {
                var Q_Auth = from t in xmlCatalog.Root.Descendants(s_doc)
                             where t.Element("id-dokumentu").Value.Equals(LibEntries.ElementAt(Sel).Id)
                             select new { title = t.Element("nazev").Value, authors = t.Element("autori").Value, anot = t.Element("anotace").Value };

                Debug.WriteLine("---- Search for CAT " + ClassData.Path.ElementAt(2) + " " + Q_Auth.Count().ToString());

                foreach (var q in Q_Auth)
                {
                    ls.Add(q.title + "  " + q.anot);
                }
                foreach (var s in ls)
                {
                    lb.Add(s);
                }
            }
            else if (Path.Count == 2)
            {
                var keyword = Path.ElementAt(1);

                // Substring, case-sensitive match on autori, so the picked author also matches any
                // document whose author field contains that name as part of a longer string.
                var Q_Auth = from t in xmlCatalog.Root.Descendants(s_doc)
                             where t.Element("autori").Value.Contains(keyword)
                             select new { title = t.Element("nazev").Value, authors = t.Element("autori").Value, id = t.Element("id-dokumentu").Value };

                Debug.WriteLine("---- Search for Authors " + keyword + " " + Q_Auth.Count().ToString());


                LibEntries.Clear();
                foreach (var q in Q_Auth)
                {
                    LibEntries.Add(new LibEntry(q.title, q.id, DateTime.Parse("1.1.1900")));
                }

                LibEntries.Sort((x, y) => string.Compare(x.Title, y.Title));

                foreach (var le in LibEntries)
                {
                    lb.Add(le.Title);
                }

                bTitlesList = true;
            }
            else
            {
                // The author list is rebuilt only when the cache is empty, that is after OpenXML
                // or on first use.
                if (Authors.Count > 0)
                {
                    Debug.WriteLine("Authors listing");
                    foreach (var kw in Authors)
                    {
                        lb.Add(kw);
                    }
                }
                else
                {
                    if (xmlCatalog != null)
                    {
                        List<string> LL = new List<string>();
                        var Q_Auth = from t in xmlCatalog.Root.Descendants(s_doc)
                                     select new { authors = t.Element("autori").Value };

                        foreach (var q in Q_Auth)
                        {

                            string s = q.authors;

                            if (s.Contains(";"))
                            {
                                string[] P = s.Split(';');

                                foreach (var p in P)
                                {
                                    LL.Add(p.Trim());
                                }
                            }
                            else
                            {
                                LL.Add(s.Trim());
                            }
                        }
                        // Duplicates across documents collapse here, so an author of many
                        // documents appears once.
                        Authors = LL.Distinct().ToList();
                        Authors.Sort();

                        Debug.WriteLine("---- CreateIndex - autori " + Authors.Count().ToString());

                        if (Authors.Count > 0)
                        {
                            foreach (var kw in Authors)
                            {
                                lb.Add(kw);
                            }

                        }

                    }
                }
            }
        }

        /// <summary>
        /// Lists every document matching all given filters, stores them in LibEntries and sets
        /// bSearchList. Each non-empty field argument must occur, ignoring case, as a substring of
        /// its element. vse must occur in at least one of nine elements. Keys taken from the
        /// current Path add category, type, group and form filters. Null arguments count as empty.
        /// Without a catalogue, lb and LibEntries are left unchanged.
        /// </summary>
        public static void Search(string nazev, string autor, string anotace, string rok_vydani,
        string nakladatelstvi, string misto_vydani, string isbn, string nazev_v_puvodnim_jazyce,
        string klicova_slova, string vse, ClassDataList lb)
        {


                if (xmlCatalog != null)
            {
                lb.Clear();
                LibEntries.Clear();

                // Under the new-titles entry the keys shift by one: Path ["nové tituly od …",
                // "kniha"] yields category "kniha", and type comes from Path[2]. Results are then
                // also limited to dates after sRefTime.
                string key_kategorie = ClassData.Path.Count > 0 ? ClassData.Path.ElementAt(0) : "";
                bool bNewTituy = false;
                if (key_kategorie.Contains("nové tituly"))
                {
                    key_kategorie = "";
                    bNewTituy = true;
                }

                // The author and keyword indexes are not catalogue categories, so searching from
                // inside them spans every category, and the author or keyword and title picked there
                // filter nothing.
                bool bRejstrik = key_kategorie.Contains(s_rejstrik_autoru) || key_kategorie.Contains(s_rejstrik_slov);
                if (bRejstrik)
                {
                    key_kategorie = "";
                }


                // Path[1] is normally the document type; at depth 1 it is empty and filters
                // nothing.
                string key_typ = ClassData.Path.Count > 1 ? ClassData.Path.ElementAt(1) : "";
                if (bNewTituy) key_kategorie = key_typ;

                string key_skupiny = ClassData.Path.Count > 2 ? ClassData.Path.ElementAt(2) : "";
                if (bNewTituy) key_typ = key_skupiny;

                // The form key is always taken from Path[3], in every mode.
                string key_formy = ClassData.Path.Count > 3 ? ClassData.Path.ElementAt(3) : "";
                if (bRejstrik) key_typ = key_skupiny = "";


                // An empty key or "Vše" ("all", the new-titles category included) means no filter.
                bool bKategorieIgnore = key_kategorie.Length == 0 || key_kategorie.Equals("Vše");

                bool bTypIgnore = key_typ.Length == 0 || key_typ.Equals("Vše");
                bool bSkupinyIgnore = key_skupiny.Length == 0 || key_skupiny.Equals("Vše");
                bool bFormyIgnore = key_formy.Length == 0 || key_formy.Equals("Vše");
                Debug.WriteLine("Search:");
                Debug.WriteLine("key_kategorie " + key_kategorie);
                Debug.WriteLine("key_typ " + key_typ);
                Debug.WriteLine("key_skupiny " + key_skupiny);
                Debug.WriteLine("key_formy " + key_formy);

                // Nulls become empty strings so the Length tests below can mark them as ignored.
                if (nazev == null) nazev = "";
                if (autor == null) autor = "";
                if (anotace == null) anotace = "";
                if (rok_vydani == null) rok_vydani = "";
                if (nakladatelstvi == null) nakladatelstvi = "";
                if (misto_vydani == null) misto_vydani = "";
                if (isbn == null) isbn = "";
                if (nazev_v_puvodnim_jazyce == null) nazev_v_puvodnim_jazyce = "";
                if (klicova_slova == null) klicova_slova = "";

                if (vse == null) vse = "";





                // Each flag short-circuits its clause in the query, so an empty argument matches
                // every document.
                bool autorSearchIgnore = autor.Length == 0;
                bool nazevSearchIgnore = nazev.Length == 0;
                bool anotaceSearchIgnore = anotace.Length == 0;
                bool rok_vydaniSearchIgnore = rok_vydani.Length == 0;
                bool nakladatelstviSearchIgnore = nakladatelstvi.Length == 0;
                bool misto_vydaniSearchIgnore = misto_vydani.Length == 0;
                bool isbnSearchIgnore = isbn.Length == 0;
                bool nazev_v_puvodnim_jazyceSearchIgnore = nazev_v_puvodnim_jazyce.Length == 0;
                bool klicova_slovaSearchIgnore = klicova_slova.Length == 0;

                bool vseSearchIgnore = vse.Length == 0;

                // Field clauses compare lower-cased text with Contains. Category and type must
                // equal their key (ignoring case), while group and form need only contain it. Each
                // element named here is read through Element(...).Value for every document, so
                // each document must carry all of them. The query runs lazily, inside the loops
                // below.
                var Q_Query = from t in xmlCatalog.Root.Descendants(s_doc)
                              where (autorSearchIgnore || t.Element("autori").Value.ToLower().Contains(autor.ToLower()))
                                  && (nazevSearchIgnore || t.Element("nazev").Value.ToLower().Contains(nazev.ToLower()))
                                  && (anotaceSearchIgnore || t.Element("anotace").Value.ToLower().Contains(anotace.ToLower()))
                                  && (rok_vydaniSearchIgnore || t.Element("rok_vydani").Value.ToLower().Contains(rok_vydani.ToLower()))
                                  && (nakladatelstviSearchIgnore || t.Element("nakladatelstvi_nazev_cs").Value.ToLower().Contains(nakladatelstvi.ToLower()))
                                  && (misto_vydaniSearchIgnore || t.Element("misto_vydani").Value.ToLower().Contains(misto_vydani.ToLower()))
                                  && (nazev_v_puvodnim_jazyceSearchIgnore || t.Element("preklad_nazvu").Value.ToLower().Contains(nazev_v_puvodnim_jazyce.ToLower()))
                                  && (isbnSearchIgnore || t.Element("isbn").Value.ToLower().Contains(isbn.ToLower()))
                                  && (klicova_slovaSearchIgnore || t.Element("klicova_slova").Value.ToLower().Contains(klicova_slova.ToLower()))


                                  && ( vseSearchIgnore
                                    || t.Element("autori").Value.ToLower().Contains(vse.ToLower())
                                    || t.Element("nazev").Value.ToLower().Contains(vse.ToLower())
                                    || t.Element("anotace").Value.ToLower().Contains(vse.ToLower())
                                    || t.Element("rok_vydani").Value.ToLower().Contains(vse.ToLower())
                                    || t.Element("nakladatelstvi_nazev_cs").Value.ToLower().Contains(vse.ToLower())
                                    || t.Element("misto_vydani").Value.ToLower().Contains(vse.ToLower())
                                    || t.Element("preklad_nazvu").Value.ToLower().Contains(vse.ToLower())
                                    || t.Element("isbn").Value.ToLower().Contains(vse.ToLower())                                    
                                    || t.Element("klicova_slova").Value.ToLower().Contains(vse.ToLower())
                                      )


                                  && (bKategorieIgnore || t.Element("kategorie_dokumentu_nazev_cs").Value.ToLower().Equals(key_kategorie.ToLower()))
                                  && (bTypIgnore || t.Element("typ_dokumentu_nazev_cs").Value.ToLower().Equals(key_typ.ToLower()))
                                  && (bSkupinyIgnore || t.Element("predmetove_skupiny").Value.ToLower().Contains(key_skupiny.ToLower()))
                                  && (bFormyIgnore || t.Element("formy").Value.ToLower().Contains(key_formy.ToLower()))

                              select new { title = t.Element("nazev").Value, id = t.Element("id-dokumentu").Value, date = t.Element("datum_schvaleni").Value, authors = t.Element("autori").Value };

                // New-titles mode keeps only documents with a datum_schvaleni later than sRefTime.
                // Dates that are empty or fail to parse are dropped by the empty catch.
                if (bNewTituy)
                {
                    DateTime dt1 =  DateTime.Parse(sRefTime);

                    foreach (var q in Q_Query)
                    {
                        string s = q.date.ToString();

                        if (s.Length > 0)
                        {
                            try
                            {
                                DateTime dt2 = DateTime.Parse(s);
                                // Strictly later: a document approved on the reference day itself
                                // is not listed.
                                if (dt2 > dt1)
                                    LibEntries.Add(new LibEntry(q.title + ", " + q.authors, q.id, DateTime.Parse(s)));
                            }
                            catch
                            {

                            }

                        }
                    }
                }
                else
                {
                    foreach (var q in Q_Query)
                    {
                        // Display text is "title, authors", so the sort below orders by title
                        // first.
                        LibEntries.Add(new LibEntry(q.title + ", " + q.authors, q.id, DateTime.Parse("1.1.1900")));
                    }
                }


                // Sorting before filling lb keeps list positions aligned with LibEntries for the
                // later Sel lookups.
                LibEntries.Sort((x, y) => string.Compare(x.Title, y.Title));

                foreach (var le in LibEntries)
                {
                    lb.Add(le.Title);
                }

                // bTitlesList is cleared, so ListContext reports 4, and the next Category call
                // shows the details of result Sel.
                bSearchList = true;
                bTitlesList = false;

                Debug.WriteLine("CL_MIVERO.Dearch.Found: " + LibEntries.Count.ToString());
            }

        }


        /// <summary>
        /// Fills lb with the next level for the current Path. After a search it shows the picked
        /// result's details instead and leaves search mode. At the root it lists fixed entries.
        /// Otherwise it branches on Path[0] and the last keys in the order written. Plain
        /// categories then descend category, type, subject group, form, titles, details, and each
        /// choice list starts with "Vše". Only the root and search branches clear lb.
        /// </summary>
        public static void Category(ClassDataList lb, int Sel)
        {
            List<string> ls = new List<string>();
            // Cleared first, so only a branch that lists titles sets it again.
            bTitlesList = false;

            Debug.WriteLine("CL_MIVERO.Category(0)");

            if (xmlCatalog == null) Debug.WriteLine("CL_MIVERO.Category(Cat is NULL)");

            if (xmlCatalog != null)
            {
                // Sel must index the search results. With no results, lb is left empty. Path is
                // not changed here.
                if (bSearchList)
                {
                    lb.Clear();
                    if ( LibEntries.Count > 0)
                        lb.Add(ShowSelectedTitle(LibEntries.ElementAt(Sel).Id));
                    bSearchList = false;
                }
                else
                {
                    Debug.WriteLine("---- Category.Path.Count  " + ClassData.Path.Count.ToString());
                    // Root entries in fixed order. The new-titles entry includes sRefTime in its
                    // text, and later checks recognise it with Contains("nové tituly").
                    if (ClassData.Path.Count == 0)
                    {
                        lb.Clear();
                        lb.Add("kniha");
                        lb.Add("časopis");
                        lb.Add("text");

                        if (sRefTime != null && sRefTime.Length > 0)
                            lb.Add("nové tituly od " + sRefTime);

                        lb.Add(s_rejstrik_autoru);
                        lb.Add(s_rejstrik_slov);

                    }
                    else
                    {
                        string key_kategorie = ClassData.Path.ElementAt(0);
                        string key_typ = ClassData.Path.Count > 1 ? ClassData.Path.ElementAt(1) : "";
                        string key_skupiny = ClassData.Path.Count > 2 ? ClassData.Path.ElementAt(2) : "";
                        string key_formy = ClassData.Path.Count > 3 ? ClassData.Path.ElementAt(3) : "";
                      
                        Debug.WriteLine("---- key_kategorie  " + key_kategorie);

                        // The checks run in order, so magazine and new-titles paths go to their
                        // own methods even when the last key is "Vše". Any other path ending in
                        // "Vše" lists titles before the index names are tested.
                        if (key_kategorie.Equals("časopis"))
                        {
                            Category_Magazine(lb, Sel);
                        }
                        else if (key_kategorie.Contains("nové tituly"))
                        {
                            CreateNewList(lb, Sel);
                        }
                        else if (ClassData.Path.ElementAt(ClassData.Path.Count - 1).Equals("Vše"))
                        {
                            // A "Vše" just pushed lists every title that matches the keys before
                            // it.
                            GetTitlesAtCurrentLevel(lb);
                        }
                        else if (key_kategorie.Equals(s_rejstrik_slov))
                        {
                            CreateKeywordsIndex(lb, Sel);
                        }
                        else if (key_kategorie.Equals(s_rejstrik_autoru))
                        {
                            CreateAuthorsIndex(lb, Sel);
                        }
                        else if (ClassData.Path.Count > 1 && ClassData.Path.ElementAt(ClassData.Path.Count - 2).Equals("Vše"))
                        {
                            // A title picked from the list that a "Vše" entry gave.
                            lb.Add(ShowSelectedTitle(LibEntries.ElementAt(Sel).Id));
                        }
                        else
                        {
                            // Depth 1: distinct document types within the category. Parts split on
                            // ';' are not trimmed here, unlike at depth 2.
                            if (ClassData.Path.Count == 1)
                            {
                                var cat_query1 = from t in xmlCatalog.Root.Descendants(s_doc)
                                                 where t.Element("kategorie_dokumentu_nazev_cs").Value.Equals(key_kategorie)
                                                 select new { type = t.Element("typ_dokumentu_nazev_cs").Value };

                                Debug.WriteLine("CL_MIVERO.Cat(1): " + key_kategorie + " " + cat_query1.Count().ToString());

                                foreach (var q in cat_query1)
                                {
                                    string ss = q.type;
                                    if (ss.Length > 0)
                                    {
                                        if (ss.Contains(";"))
                                        {
                                            string[] P = ss.Split(';');

                                            foreach (var p in P)
                                            {
                                                ls.Add(p);
                                            }
                                        }
                                        else
                                        {
                                            ls.Add(ss);
                                        }
                                    }
                                }

                                // "Vše" is added before the sorted entries, so it always heads the
                                // list.
                                ls = ls.Distinct().ToList();
                                ls.Sort();

                                lb.Add("Vše");
                                foreach (var s in ls)
                                {
                                    lb.Add(s);
                                }
                            }

                            // Depth 2: distinct subject groups of the documents with this category
                            // and type, trimmed.
                            if (ClassData.Path.Count == 2)
                            {
                                var cat_query2 = from t in xmlCatalog.Root.Descendants(s_doc)
                                                 where t.Element("kategorie_dokumentu_nazev_cs").Value.Equals(key_kategorie) &&
                                                       t.Element("typ_dokumentu_nazev_cs").Value.Equals(key_typ)
                                                 select new { type = t.Element("predmetove_skupiny").Value };

                                Debug.WriteLine("CL_MIVERO.Cat(2): " + key_kategorie + " " + key_typ + " -> " + cat_query2.Count().ToString());

                                foreach (var q in cat_query2)
                                {
                                    string ss = q.type;
                                    if (ss.Length > 0)
                                    {
                                        if (ss.Contains(";"))
                                        {
                                            string[] P = ss.Split(';');

                                            foreach (var p in P)
                                            {
                                                ls.Add(p.Trim());
                                            }
                                        }
                                        else
                                        {
                                            ls.Add(ss.Trim());
                                        }
                                    }
                                }

                                ls = ls.Distinct().ToList();
                                ls.Sort();

                                lb.Add("Vše");
                                foreach (var s in ls)
                                {
                                    lb.Add(s);
                                }
                            }
                            // Depth 3: forms of the documents whose predmetove_skupiny contains
                            // the group, so a document in several groups appears under each of
                            // them.
                            if (ClassData.Path.Count == 3)
                            {
                                var cat_query3 = from t in xmlCatalog.Root.Descendants(s_doc)
                                                 where t.Element("kategorie_dokumentu_nazev_cs").Value.Equals(key_kategorie) &&
                                                       t.Element("typ_dokumentu_nazev_cs").Value.Equals(key_typ) &&
                                                       t.Element("predmetove_skupiny").Value.Contains(key_skupiny)
                                                 select new { type = t.Element("formy").Value };

                                Debug.WriteLine("---- Search for CAT " + key_skupiny + " " + cat_query3.Count().ToString());

                                foreach (var q in cat_query3)
                                {
                                    string ss = q.type;
                                    if (ss.Length > 0)
                                    {
                                        if (ss.Contains(";"))
                                        {
                                            string[] P = ss.Split(';');

                                            foreach (var p in P)
                                            {
                                                ls.Add(p);
                                            }
                                        }
                                        else
                                        {
                                            ls.Add(ss);
                                        }
                                    }
                                }

                                ls = ls.Distinct().ToList();
                                ls.Sort();
                                lb.Add("Vše");
                                foreach (var s in ls)
                                {
                                    lb.Add(s);
                                }
                            }
                            // Depth 4: the titles themselves, shown without authors, with ids kept
                            // in LibEntries.
                            if (ClassData.Path.Count == 4)
                            {
                                var cat_query4 = from t in xmlCatalog.Root.Descendants(s_doc)
                                                 where t.Element("kategorie_dokumentu_nazev_cs").Value.Equals(key_kategorie) &&
                                                       t.Element("typ_dokumentu_nazev_cs").Value.Equals(key_typ) &&
                                                       t.Element("predmetove_skupiny").Value.Contains(key_skupiny) &&
                                                       t.Element("formy").Value.Contains(key_formy)
                                                 select new { title = t.Element("nazev").Value, authors = t.Element("autori").Value, id = t.Element("id-dokumentu").Value };

                                Debug.WriteLine("---- Search for CAT " + key_formy + " " + cat_query4.Count().ToString());


                                LibEntries.Clear();
                                foreach (var q in cat_query4)
                                {
                                    LibEntries.Add(new LibEntry(q.title, q.id, DateTime.Parse("1.1.1900")));
                                }

                                LibEntries.Sort((x, y) => string.Compare(x.Title, y.Title));

                                foreach (var le in LibEntries)
                                {
                                    lb.Add(le.Title);
                                }

                                bTitlesList = true;
                            }

                            // Depth 5: title and annotation of LibEntries[Sel]. Sel must index the
                            // depth-4 list. Deeper paths add nothing.
                            if (ClassData.Path.Count == 5)
                            {
                                var Q_Details = from t in xmlCatalog.Root.Descendants(s_doc)
                                                where t.Element("id-dokumentu").Value.Equals(LibEntries.ElementAt(Sel).Id)
                                                select new { title = t.Element("nazev").Value, authors = t.Element("autori").Value, anot = t.Element("anotace").Value };

                                Debug.WriteLine("---- Search for CAT " + ClassData.Path.ElementAt(2) + " " + Q_Details.Count().ToString());

                                foreach (var q in Q_Details)
                                {
                                    ls.Add(q.title + "  " + q.anot);
                                }

                                foreach (var s in ls)
                                {
                                    lb.Add(s);
                                }
                            }
                        }


                    }
                }
            }
        }

        /// <summary>
        /// Handles paths that start with "časopis". Depth 1 lists the types of that category,
        /// trimmed and headed by "Vše". Depth 2 lists the matching documents into LibEntries. Depth
        /// 3 shows title and annotation of entry Sel. lb is appended to, not cleared; key_izdanie
        /// only appears in the debug output.
        /// </summary>
        public static void Category_Magazine(ClassDataList lb, int Sel)
        {
            List<string> ls = new List<string>();
            
            string key_kategorie = ClassData.Path.Count > 0 ? ClassData.Path.ElementAt(0) : "";
            string key_magazine = ClassData.Path.Count > 1 ? ClassData.Path.ElementAt(1) : "";
            string key_izdanie  = ClassData.Path.Count > 3 ? ClassData.Path.ElementAt(3) : "";

            Debug.WriteLine("---- Category_Magazine " + ClassData.Path.Count.ToString());
            Debug.WriteLine("---- Search for MAG " + key_kategorie + " / " + key_magazine + " / " + key_izdanie);

            if (ClassData.Path.Count == 1)
            {
                var mag_query1 = from t in xmlCatalog.Root.Descendants(s_doc)
                                 where t.Element("kategorie_dokumentu_nazev_cs").Value.Equals(key_kategorie)
                                 select new { type = t.Element("typ_dokumentu_nazev_cs").Value };

                Debug.WriteLine("---- Search for CAT "
                    + key_kategorie + " " + mag_query1.Count().ToString());

                foreach (var q in mag_query1)
                {
                    string ss = q.type;

                    if (ss.Length > 0)
                    {
                        if (ss.Contains(";"))
                        {
                            string[] P = ss.Split(';');

                            foreach (var p in P)
                            {
                                ls.Add(p.Trim());
                            }
                        }
                        else
                        {
                            ls.Add(ss.Trim());
                        }
                    }
                }

                ls = ls.Distinct().ToList();
                ls.Sort();

                lb.Add("Vše");
                foreach (var s in ls)
                {
                    lb.Add(s);
                }

            }

            if (ClassData.Path.Count == 2)
            {
                // With "Vše" every document of the category matches; otherwise every document
                // whose typ_dokumentu_nazev_cs equals the picked type matches, whatever its
                // category.
                var cat_query1 = from t in xmlCatalog.Root.Descendants(s_doc)
                                 where (t.Element("kategorie_dokumentu_nazev_cs").Value.Equals(key_kategorie) & key_magazine.Equals("Vše"))
                                 ||
                                 (t.Element("typ_dokumentu_nazev_cs").Value.Equals(key_magazine))

                                 select new
                                 {
                                     // Display text puts rok_vydani first, as "rok_vydani, nazev".
                                     title = t.Element("nazev").Value,
                                     date = t.Element("datum_schvaleni").Value,
                                     id = t.Element("id-dokumentu").Value,
                                     issue = t.Element("rok_vydani").Value
                                 };

                Debug.WriteLine(key_kategorie + " " + key_magazine + " -> " + cat_query1.Count().ToString());
                LibEntries.Clear();
                foreach (var q in cat_query1)
                {
                    // Documents with no approval date, or one that does not parse, are given
                    // 1.1.1900, so they sort first in date order.
                    DateTime dt = DateTime.Parse("1.1.1900");

                    if (q.date.Length > 0 && DateTime.TryParse(q.date, out DateTime dd)) dt = dd;

                    LibEntries.Add(new LibEntry(q.issue + ", " + q.title, q.id, dt));
                }

                // "Vše" lists sort by text; a single type sorts by approval date, oldest first.
                // List.Sort is not stable, so entries with equal dates have no fixed order.
                if ( key_magazine.Equals("Vše"))
                    LibEntries.Sort((x, y) => string.Compare(x.Title, y.Title));
                else 
                    LibEntries.Sort((x, y) => DateTime.Compare(x.Release, y.Release));


                foreach (var s in LibEntries)
                {
                    lb.Add(s.Title);
                }

                // The entries are titles, so ListContext reports 2.
                bTitlesList = true;
            }

            // Sel indexes the depth-2 list; Path[2] only appears in the debug output.
            if (ClassData.Path.Count == 3)
            {
                var Q_Details = from t in xmlCatalog.Root.Descendants(s_doc)
                                where t.Element("id-dokumentu").Value.Equals(LibEntries.ElementAt(Sel).Id)
                                select new { title = t.Element("nazev").Value, authors = t.Element("autori").Value, anot = t.Element("anotace").Value };

                Debug.WriteLine("---- Search for CAT " + ClassData.Path.ElementAt(2) + " " + Q_Details.Count().ToString());

                foreach (var q in Q_Details)
                {
                    ls.Add(q.title + "  " + q.anot);
                }

                foreach (var s in ls)
                {
                    lb.Add(s);
                }

            }
        }

        /// <summary>
        /// Lists every title under the keys before the trailing "Vše". Path ["kniha", "Vše"] gives
        /// key1 "kniha" and key2 "" (Count 2 is not above 2), so all documents of that category.
        /// ["kniha", "X", "Vše"] adds type "X". Category and type must be equal; group and form
        /// need only be contained.
        /// </summary>
        public static void GetTitlesAtCurrentLevel(ClassDataList lb)
        {
            var key1 = ClassData.Path.ElementAt(0);
            var key2 = ClassData.Path.Count > 2 ? ClassData.Path.ElementAt(1) : "";
            var key3 = ClassData.Path.Count > 3 ? ClassData.Path.ElementAt(2) : "";
            var key4 = ClassData.Path.Count > 4 ? ClassData.Path.ElementAt(3) : "";

            var Q_Keyw = from t in xmlCatalog.Root.Descendants(s_doc)
                         where t.Element("kategorie_dokumentu_nazev_cs").Value.Equals(key1)
                         && (key2.Length == 0 || t.Element("typ_dokumentu_nazev_cs").Value.Equals(key2))
                         && (key3.Length == 0 || t.Element("predmetove_skupiny").Value.Contains(key3))
                         && (key4.Length == 0 || t.Element("formy").Value.Contains(key4))
                                 
                                 select new {title = t.Element("nazev").Value, id = t.Element("id-dokumentu").Value, authors=t.Element("autori").Value};


            Debug.WriteLine("CL_MIVERO.GetTitlesAtCurrentLevel " + Q_Keyw.Count().ToString());

            LibEntries.Clear();
            foreach(var q in Q_Keyw)
            {
                // Authors are always appended, so an empty autori field gives "title, ".
                LibEntries.Add( new LibEntry(q.title + ", " + q.authors, q.id, DateTime.Parse("1.1.1900")));
            }

            LibEntries.Sort( (x, y) => string.Compare( x.Title, y.Title) );

            foreach (var le in LibEntries)
            {
                lb.Add(le.Title);
            }

            // With titles listed, a key pushed next makes Category take the branch where the
            // second-to-last key is "Vše" and show entry Sel.
            bTitlesList = true;
        }

        /// <summary>
        /// Handles paths under the new-titles entry. Depth 1 lists "Vše" and three categories.
        /// Depth 2 lists the documents of the picked category, or of all categories, approved after
        /// sRefTime, into LibEntries. Depth 3 shows title and annotation of entry Sel. lb is
        /// cleared on every call.
        /// </summary>
        public static void CreateNewList(ClassDataList lb, int Sel)
        {
            Debug.WriteLine("---- CreateNewList: " + ClassData.Path.Count.ToString());

            // Parsed on every call, even at depth 1, so sRefTime must parse under the current
            // culture.
            DateTime refTime = DateTime.Parse(sRefTime);
            lb.Clear();
            if (ClassData.Path.Count == 1)
            {
                bTitlesList = false;
                lb.Add("Vše");
                lb.Add("kniha");
                lb.Add("časopis");
                lb.Add("text");
            }
            else
            {
                if (ClassData.Path.Count == 2)
                {
                    bTitlesList = true;
                    LibEntries.Clear();
                    var cat_key = ClassData.Path.ElementAt(1);
                    // "Vše" drops the category test, so every document is a candidate.
                    bool bAll = cat_key.Equals("Vše");

                    var je = from t in xmlCatalog.Root.Descendants(s_doc)
                             where bAll || t.Element("kategorie_dokumentu_nazev_cs").Value.Equals(cat_key)
                             select new
                             {
                                 title = t.Element("nazev").Value,
                                 authors = t.Element("autori").Value,
                                 id = t.Element("id-dokumentu").Value,
                                 date = t.Element("datum_schvaleni").Value
                             };

                    foreach (var q in je)
                    {
                        string s = q.date.ToString();

                        if (s.Length > 0)
                        {
                            try
                            {
                                DateTime dt2 = DateTime.Parse(s);
                                // Strictly later than the reference date; the empty catch below
                                // drops dates that do not parse.
                                if (dt2 > refTime)
                                {
                                    string n = q.title;
                                    // Authors are appended only when present, unlike in Search and
                                    // GetTitlesAtCurrentLevel.
                                    if (q.authors.Length > 0) n = n + ", " + q.authors;
                                    LibEntries.Add(new LibEntry(n, q.id, DateTime.Parse(s)));
                                }
                            }
                            catch { }
                        }
                    }

                }

                // The same culture-sensitive title order is used as in the other lists, so list
                // positions match LibEntries.
                LibEntries.Sort((x, y) => string.Compare(x.Title, y.Title));

                // Only depth 2 shows the titles; depth 3 keeps them and shows one entry's details.
                if (ClassData.Path.Count == 2)
                foreach (var le in LibEntries)
                {
                    lb.Add(le.Title);
                }

                // At depth 3, LibEntries still holds the depth-2 list, which is not cleared here,
                // and the details of its entry Sel are shown.
                if (ClassData.Path.Count == 3)
                {
                    List<string> ls = new List<string>();
                    var Q_Details = from t in xmlCatalog.Root.Descendants(s_doc)
                                    where t.Element("id-dokumentu").Value.Equals(LibEntries.ElementAt(Sel).Id)
                                    select new { title = t.Element("nazev").Value, authors = t.Element("autori").Value, anot = t.Element("anotace").Value };

                    foreach (var q in Q_Details)
                    {
                        ls.Add(q.title + "  " + q.anot);
                    }

                    foreach (var s in ls)
                    {
                        lb.Add(s);
                    }
                }
            }

        }

        /// <summary>
        /// Returns title, two spaces and annotation for the document with this id. It returns ""
        /// when none matches; several matches are concatenated with no separator.
        /// </summary>
        public static string ShowSelectedTitle(string TitleID)
        {
            List<string> ls = new List<string>();
            string o = "";

            var Q_Details = from t in xmlCatalog.Root.Descendants(s_doc)
                            where t.Element("id-dokumentu").Value.Equals(TitleID)
                            select new { title = t.Element("nazev").Value, authors = t.Element("autori").Value, anot = t.Element("anotace").Value };

            foreach (var q in Q_Details)
            {
                o = o + q.title + "  " + q.anot;
            }

            return o;

        }

        /// <summary>
        /// Resolves a document and returns its id, title, file size and category, each on its own
        /// CRLF line. A non-empty id wins; otherwise LibEntries[Sel] is used, and with no entries
        /// the fixed "not found" text is returned. id must not be null. When no document matches,
        /// only the id line is returned.
        /// </summary>
        public static string SelectedTitleDownload(int Sel, string id)
        {
            string TitleId = "";

            if (id.Length > 0)
            {
                TitleId = id;
            }
            else
            {
                if (LibEntries.Count > 0) TitleId = LibEntries.ElementAt(Sel).Id;

                if ( TitleId.Length == 0) return "záznam nenalezen";
            }
            
            Debug.WriteLine("CL_MIVERO.TitleId:" + Sel.ToString() + " / " + TitleId);

            var Q_Details = from t in xmlCatalog.Root.Descendants(s_doc)
                            where t.Element("id-dokumentu").Value.Equals(TitleId)
                            select new {
                                title = t.Element("nazev").Value,
                                velikost = t.Element("velikost_souboru").Value,
                                zdarma = t.Element("zdarma").Value,
                                doc_cat = t.Element("kategorie_dokumentu_nazev_cs").Value
                            };

            StringBuilder sb = new StringBuilder();
            sb.Append(TitleId + "\r\n");

            foreach (var q in Q_Details)
            {
                sb.Append(q.title + "\r\n");
                sb.Append(q.velikost + "\r\n");
                sb.Append(q.doc_cat + "\r\n");
                // Only the first document with this id is used.
                break;
            }
            Debug.WriteLine("Details:");
            Debug.WriteLine(sb.ToString());

            return sb.ToString();
        }

        /// <summary>
        /// Resolves a document as SelectedTitleDownload does and returns a labelled, CRLF-separated
        /// description. It adds a price line chosen by zdarma and category, an original-title line
        /// when there is one, and for magazines an issue-number line. When no document matches, the
        /// result is empty.
        /// </summary>
        public static string SelectedTitleDetails(int Sel, string id)
        {
            string TitleId = "";

            if (id.Length > 0)
            {
                TitleId = id;
            }
            else
            {
                if (LibEntries.Count > 0) TitleId = LibEntries.ElementAt(Sel).Id;

                if (TitleId.Length == 0) return "záznam nenalezen";
            }

            Debug.WriteLine("CL_MIVERO.TitleId:" + Sel.ToString() + " / " + TitleId );

            var Q_Details = from t in xmlCatalog.Root.Descendants(s_doc)
                            where t.Element("id-dokumentu").Value.Equals(TitleId)
                            select new {
                                title = t.Element("nazev").Value,
                                autor = t.Element("autori").Value,
                                anot = t.Element("anotace").Value,
                                zdarma = t.Element("zdarma").Value,
                                doc_cat = t.Element("kategorie_dokumentu_nazev_cs").Value,
                                preklad_nazvu = t.Element("preklad_nazvu").Value,
                                velikost_souboru = t.Element("velikost_souboru").Value,
                                datum_schvaleni = t.Element("datum_schvaleni").Value,
                                kodovani_nazev_cs = t.Element("kodovani_nazev_cs").Value,
                                stav_po_zpracovani_nazev_cs = t.Element("stav_po_zpracovani_nazev_cs").Value,
                                format_zdroje_nazev_cs = t.Element("format_zdroje_nazev_cs").Value,
                                rok_vydani = t.Element("rok_vydani").Value,
                                misto_vydani = t.Element("misto_vydani").Value,
                                isbn = t.Element("isbn").Value,
                                rozsah = t.Element("rozsah").Value,
                                nakladatelstvi_nazev_cs = t.Element("nakladatelstvi_nazev_cs").Value
                            };

            StringBuilder sb = new StringBuilder();
            bool bMag = false;

            foreach (var q in Q_Details)
            {
                sb.Append(q.title + "\r\n");
                sb.Append("Autoři: " + q.autor + "\r\n");
                sb.Append(q.anot + "\r\n");
                sb.Append("Typ dokumentu: " + q.doc_cat + "\r\n");
                sb.Append("ID dokumentu: " + TitleId + "\r\n");
                sb.Append("Velikost: " + q.velikost_souboru + "\r\n");
                sb.Append("Datum zařazení: " + q.datum_schvaleni + "\r\n");
                sb.Append("Kódování: " + q.kodovani_nazev_cs + "\r\n");
                sb.Append("Stav po zpracování: " + q.stav_po_zpracovani_nazev_cs + "\r\n");
                sb.Append("Formát dokumentu: " + q.format_zdroje_nazev_cs + "\r\n");
                sb.Append("Nakladatelství: " + q.nakladatelstvi_nazev_cs + "\r\n");
                sb.Append("Rok vydání: " + q.rok_vydani + "\r\n");
                sb.Append("Místo vydání: " + q.misto_vydani + "\r\n");
                sb.Append("ISBN: " + q.isbn + "\r\n");
                sb.Append("Rozsah: " + q.rozsah + "\r\n");
                bMag = q.doc_cat.Equals("časopis");
                // Only the exact, case-sensitive value "ano" gives the zero price; any other value
                // picks one of two fixed price texts by whether the category is "časopis".
                if (q.zdarma.Equals("ano")) sb.Append("Cena: 0"); else sb.Append(bMag ? "Cena: 250" : "Cena: 1000");
                sb.Append("\r\n");

                // The original-title line appears only when preklad_nazvu is non-empty.
                if (q.preklad_nazvu.Length > 0) sb.Append("Název v originále: " + q.preklad_nazvu + "\r\n");

                break;
            }
            // poradove_cislo is read in a second query over the same id and only for magazines, so
            // other documents do not need that element.
            if (bMag)
            {
                var Q_Issue = from t in xmlCatalog.Root.Descendants(s_doc)
                              where t.Element("id-dokumentu").Value.Equals(TitleId)
                              select new
                              {
                                  issue = t.Element("poradove_cislo").Value,
                              };

                foreach (var q in Q_Issue)
                {
                    sb.Append("číslo:" + q.issue + "\r\n");
                    break;
                }
            }


            return sb.ToString();
        }

        /// <summary>
        /// Returns the raw fields of the resolved document, each followed by a form feed, in a
        /// fixed order: 0 title, 1 authors, 2 annotation, 3 category, 4 id, 5 size, 6 approval
        /// date, 7–9 kodovani, stav, format, 10 nakladatelstvi, 11 rok_vydani, 12 misto_vydani, 13
        /// isbn, 14 rozsah, 15 zdarma, 16 preklad_nazvu, and 17 poradove_cislo for magazines. It
        /// returns "" when no id resolves.
        /// </summary>
        public static string SelectedTitleFields(int Sel, string id)
        {
            string TitleId = "";

            if (id.Length > 0)
            {
                TitleId = id;
            }
            else
            {
                if (LibEntries.Count > 0) TitleId = LibEntries.ElementAt(Sel).Id;

                if (TitleId.Length == 0) return "";
            }

            var Q_Details = from t in xmlCatalog.Root.Descendants(s_doc)
                            where t.Element("id-dokumentu").Value.Equals(TitleId)
                            select new {
                                title = t.Element("nazev").Value,
                                autor = t.Element("autori").Value,
                                anot = t.Element("anotace").Value,
                                zdarma = t.Element("zdarma").Value,
                                doc_cat = t.Element("kategorie_dokumentu_nazev_cs").Value,
                                preklad_nazvu = t.Element("preklad_nazvu").Value,
                                velikost_souboru = t.Element("velikost_souboru").Value,
                                datum_schvaleni = t.Element("datum_schvaleni").Value,
                                kodovani_nazev_cs = t.Element("kodovani_nazev_cs").Value,
                                stav_po_zpracovani_nazev_cs = t.Element("stav_po_zpracovani_nazev_cs").Value,
                                format_zdroje_nazev_cs = t.Element("format_zdroje_nazev_cs").Value,
                                rok_vydani = t.Element("rok_vydani").Value,
                                misto_vydani = t.Element("misto_vydani").Value,
                                isbn = t.Element("isbn").Value,
                                rozsah = t.Element("rozsah").Value,
                                nakladatelstvi_nazev_cs = t.Element("nakladatelstvi_nazev_cs").Value
                            };

            StringBuilder sb = new StringBuilder();
            bool bMag = false;

            foreach (var q in Q_Details)
            {
                // Every field ends with '\f', so splitting "a\fb\f" on '\f' gives "a", "b" and a
                // trailing empty string.
                sb.Append(q.title + "\f");
                sb.Append(q.autor + "\f");
                sb.Append(q.anot + "\f");
                sb.Append(q.doc_cat + "\f");
                sb.Append( TitleId + "\f");
                sb.Append(q.velikost_souboru + "\f");
                sb.Append(q.datum_schvaleni + "\f");
                sb.Append(q.kodovani_nazev_cs + "\f");
                sb.Append(q.stav_po_zpracovani_nazev_cs + "\f");
                sb.Append(q.format_zdroje_nazev_cs + "\f");
                sb.Append(q.nakladatelstvi_nazev_cs + "\f");
                sb.Append(q.rok_vydani + "\f");
                sb.Append(q.misto_vydani  + "\f");
                sb.Append(q.isbn  + "\f");
                sb.Append(q.rozsah + "\f");
                sb.Append(q.zdarma + "\f");
                sb.Append(q.preklad_nazvu  + "\f");
                bMag = q.doc_cat.Equals("časopis");

                break;
            }
            // The issue number is read only for "časopis" documents, which makes it the 18th
            // field, index 17.
            if (bMag)
            {
                var Q_Issue = from t in xmlCatalog.Root.Descendants(s_doc)
                              where t.Element("id-dokumentu").Value.Equals(TitleId)
                              select new
                              {
                                  issue = t.Element("poradove_cislo").Value,
                              };

                foreach (var q in Q_Issue)
                {
                    sb.Append(q.issue  + "\f");
                    break;
                }
            }

            return sb.ToString();
        }
        /// <summary>
        /// Returns whether the resolved document's zdarma is exactly "ano". It returns false when
        /// no id can be resolved, and true when an id resolves but no document matches, since bFree
        /// starts true and the loop never runs.
        /// </summary>
        public static bool IsFree(int Sel, string id)
        {
            string TitleId = "";

            bool bFree = true;

            if (id.Length > 0)
            {
                TitleId = id;
            }
            else
            {
                if (LibEntries.Count > 0) TitleId = LibEntries.ElementAt(Sel).Id;

                if (TitleId.Length == 0) return false;
            }

            var Q_Details = from t in xmlCatalog.Root.Descendants(s_doc)
                            where t.Element("id-dokumentu").Value.Equals(TitleId)
                            select new {zdarma = t.Element("zdarma").Value };

            foreach (var q in Q_Details)
            {
                bFree = q.zdarma.Equals("ano");
                break;
            }

            return bFree;
        }
        /// <summary>
        /// Pushes key onto Path and returns every key followed by '/': pushing "Vše" onto ["kniha"]
        /// gives "kniha/Vše/". Neither depth nor duplicates are checked; flags and LibEntries are
        /// not touched.
        /// </summary>
        public static string PathAdd(string key)
        {
            string o = "";
            ClassData.Path.Add(key);
            foreach (var p in ClassData.Path)
            {
                o = o + p + "/";
            }

            return o;

        }
        /// <summary>
        /// Pops the top key when there is one and returns the remaining keys in the same
        /// '/'-terminated form, or "" at the root. Flags and LibEntries stay as they are.
        /// </summary>
        public static string PathRemove()
        {
            string o = "";
            if ( ClassData.Path.Count > 0) ClassData.Path.RemoveAt(ClassData.Path.Count - 1);

            foreach (var x in ClassData.Path)
            {
                o = o + x + "/";
            }
            return o;
        }

        /// <summary>
        /// Replaces the reference text used by the root new-titles entry, CreateNewList and Search.
        /// It is stored unparsed, so it must parse under the current culture before those run.
        /// </summary>
        public static void SetPubRefDate(string refDate)
        {
            sRefTime = refDate;
        }
        /// <summary>
        /// Returns navigation to the root by clearing Path and both list flags. LibEntries and the
        /// cached indexes are kept.
        /// </summary>
        public static void SetRoot()
        {
            Path.Clear();
            bTitlesList = false;
            bSearchList = false;
        }
        /// <summary>
        /// Clears only the search flag, so the next Category call navigates by Path instead of
        /// showing a search result's details.
        /// </summary>
        public static void ResetSearch()
        {
            bSearchList = false;
        }
    }
}
