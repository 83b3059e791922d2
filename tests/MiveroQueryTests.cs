/*
 * Tests drive a MiveroQuery, through the ImyQuery interface, over catalog.xml, which it browses as
 * a tree of categories, types and titles. Each test gets a fresh instance that the constructor
 * points at the root list. Most calls return a list as one string whose entries each end with a
 * form feed, and ListContext tells which kind of list is showing. Test parallelization is switched
 * off because the tests write files (dates.xml and dokumenty.xml in the Documents folder) and rely
 * on the current culture.
 */
using System.IO;
using ClassLibraryMIVERO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class MiveroQueryTests
{
    /// <summary>
    /// The root list holds the three categories, a "new titles" entry whose label carries the
    /// reference date, and the two indexes, each entry ended by \f.
    /// </summary>
    const string Root = "kniha\fčasopis\ftext\fnové tituly od 1.7.2018\frejstřík autorů\frejstřík slov\f";
    readonly ImyQuery q = new MiveroQuery();

    public MiveroQueryTests()
    {
        // Dates are read as day.month and names are compared in Czech order, so a wrong culture
        // fails here rather than in the tests.
        Assert.Equal("cs-CZ", System.Globalization.CultureInfo.CurrentCulture.Name);
        // This date labels the "new titles" root entry and sets which titles that branch lists;
        // changing it later relabels the root.
        q.SetPubRefDate("1.7.2018");
        Assert.True(q.DataOpen("catalog.xml"));
        // Selecting an empty key returns to the root list, and the tests use it to go back to the
        // top.
        Assert.Equal(Root, q.OnListSelection("", 0));
    }

    [Fact]
    public void BrowsesTheTreeDownToATitle()
    {
        Assert.Equal(Root, q.RefreshList());
        Assert.Equal(1, q.ListContext());
        // A category lists "Vše" first, then its child keys.
        Assert.Equal("Vše\fpoezie\fromán\f", q.OnListSelection("kniha", 0));
        Assert.Equal("Vše\fbeletrie\fdobrodružství\fhistorie\f", q.OnListSelection("román", 0));
        Assert.Equal("Vše\ftištěná\f", q.OnListSelection("beletrie", 0));
        // Below the last grouping level only titles remain, and ListContext turns from 1 to 2.
        Assert.Equal("R.U.R.\f", q.OnListSelection("tištěná", 0));
        Assert.Equal(2, q.ListContext());
        // Choosing a title gives its name, two spaces and its description.
        Assert.Equal("R.U.R.  Drama o robotech.\f", q.OnListSelection("R.U.R.", 0));
        // GetPath joins the chosen keys, each followed by a space.
        Assert.Equal("kniha román beletrie tištěná R.U.R. ", q.GetPath());
        Assert.Equal("R.U.R.", q.GetLastPathKey());
        // LevelUp returns the list one level up and drops the last key from the path.
        Assert.Equal("R.U.R.\f", q.LevelUp());
        Assert.Equal("kniha román beletrie tištěná ", q.GetPath());
    }

    [Fact]
    public void AllEntryListsTheTitlesOfItsLevel()
    {
        q.OnListSelection("kniha", 0);
        // "Vše" lists every title under the branch as "title, authors", sorted by title, with
        // several authors joined by "; ".
        Assert.Equal("Kytice, Erben Karel Jaromír; Mácha Karel Hynek\fOcelové město, Verne Jules\fR.U.R., Čapek Karel\f", q.OnListSelection("Vše", 0));
        Assert.Equal(2, q.ListContext());
        // The second argument is the chosen entry's position in the list just shown: index 1 here,
        // the second title.
        Assert.Equal("Ocelové město  Román o dvou městech.\f", q.OnListSelection("Ocelové město, Verne Jules", 1));
        // The two LevelUps leave the detail and the "Vše" list, returning to the kniha list.
        q.LevelUp();
        q.LevelUp();
        q.OnListSelection("román", 0);
        Assert.Equal("Ocelové město, Verne Jules\fR.U.R., Čapek Karel\f", q.OnListSelection("Vše", 0));
        q.LevelUp();
        q.OnListSelection("dobrodružství", 0);
        Assert.Equal("Ocelové město, Verne Jules\f", q.OnListSelection("Vše", 0));
    }

    [Fact]
    public void MagazineBranchSortsOneMagazineByDateAndAllByText()
    {
        const string issue = "<dokument><kategorie_dokumentu_nazev_cs>časopis</kategorie_dokumentu_nazev_cs><typ_dokumentu_nazev_cs>Vesmír"
            + "</typ_dokumentu_nazev_cs><id-dokumentu/><nazev>{0}</nazev><rok_vydani/><datum_schvaleni>{1}</datum_schvaleni></dokument>";
        // The second issue carries the date 31.2.2018, which is not a real day, but it is still
        // listed.
        File.WriteAllText("dates.xml", "<k>" + string.Format(issue, "1", "1.1.2018") + string.Format(issue, "2", "31.2.2018") + "</k>");
        q.DataOpen("dates.xml");
        q.OnListSelection("časopis", 0);
        // With rok_vydani empty, each entry is ", title", and issue 2 comes first.
        Assert.Equal(", 2\f, 1\f", q.OnListSelection("Vesmír", 0));
        // Reopening catalog.xml restores the standard data for the rest of the test.
        q.DataOpen("catalog.xml");

        Assert.Equal("Vše\fKvěty\fVesmír\f", q.OnListSelection("časopis", 0));
        // 3.2.2018 comes before 1.3.2018 only when read as day.month.
        Assert.Equal("2019, Vesmír 1\f2018, Vesmír 12\f", q.OnListSelection("Vesmír", 0));
        q.LevelUp();
        // Under "Vše" the magazine entries are sorted by their text, so both 2018 issues precede
        // the 2019 one.
        Assert.Equal("2018, Květy 40\f2018, Vesmír 12\f2019, Vesmír 1\f", q.OnListSelection("Vše", 0));
        Assert.Equal(2, q.ListContext());
        Assert.Equal("Květy 40  Podzimní číslo.\f", q.OnListSelection("2018, Květy 40", 0));
    }

    [Fact]
    public void NewTitlesAreThoseApprovedAfterTheReferenceDate()
    {
        // The new-titles branch offers "Vše" and the same categories as the root.
        Assert.Equal("Vše\fkniha\fčasopis\ftext\f", q.OnListSelection("nové tituly od 1.7.2018", 0));
        const string news = "Květy 40, Redakce Květů\fR.U.R., Čapek Karel\fStudie o čtení\f";
        // Only titles approved after the reference date appear, across all categories, and a title
        // with no authors has no ", authors" part.
        Assert.Equal(news, q.OnListSelection("Vše", 0));
        Assert.Equal(2, q.ListContext());
        Assert.Equal("R.U.R.  Drama o robotech.\f", q.OnListSelection("R.U.R., Čapek Karel", 1));
        q.LevelUp();
        q.LevelUp();
        // A category inside the branch keeps both filters, leaving only R.U.R.
        Assert.Equal("R.U.R., Čapek Karel\f", q.OnListSelection("kniha", 0));

        q.SetPubRefDate("1.1.2019");
        Assert.Contains("\fnové tituly od 1.1.2019\f", q.OnListSelection("", 0));
        q.OnListSelection("nové tituly od 1.1.2019", 0);
        // No title is newer than 1.1.2019, so the list is empty while ListContext still reports a
        // title list.
        Assert.Equal("", q.OnListSelection("Vše", 0));
        Assert.Equal(2, q.ListContext());
    }

    [Fact]
    public void IndexesListAuthorsAndKeywordsThenTheirTitles()
    {
        // The author index starts with an empty entry, then the names in sorted order.
        Assert.Equal("\fČapek Karel\fErben Karel Jaromír\fMácha Karel Hynek\fRedakce Květů\fRedakce Vesmíru\fVerne Jules\f",
            q.OnListSelection("rejstřík autorů", 0));
        // "Karel" is not a full name, yet it finds every title whose author names contain it,
        // listed without authors.
        Assert.Equal("Kytice\fR.U.R.\f", q.OnListSelection("Karel", 0));
        Assert.Equal(2, q.ListContext());
        Assert.Equal("Kytice  Sbírka balad.\f", q.OnListSelection("Kytice", 0));

        q.OnListSelection("", 0);
        // In Czech order "čtení" falls between "balada" and "dobrodružství".
        Assert.Equal("balada\fčtení\fdobrodružství\fdrama\fmoře\frobot\frodina\fvěda\f", q.OnListSelection("rejstřík slov", 0));
        Assert.Equal("Ocelové město\f", q.OnListSelection("moře", 0));
        Assert.Equal("Ocelové město  Román o dvou městech.\f", q.OnListSelection("Ocelové město", 0));
    }

    [Fact]
    public void SearchFindsHitsAndShowsTheChosenOne()
    {
        q.OnListSelection("kniha", 0);
        q.OnListSelection("Vše", 0);
        // The last search field matches regardless of case and stays within the kniha branch.
        Assert.Equal("Kytice, Erben Karel Jaromír; Mácha Karel Hynek\fR.U.R., Čapek Karel\f",
            q.Search(null, null, null, null, null, null, null, null, null, "KAREL"));
        // A search result list reports 4, and choosing a hit from it sets the context back to 1.
        Assert.Equal(4, q.ListContext());
        Assert.Equal("R.U.R.  Drama o robotech.\f", q.OnListSelection("R.U.R., Čapek Karel", 1));
        Assert.Equal(1, q.ListContext());
    }

    [Fact]
    public void SearchNeedsEveryFieldAndKeepsToTheBranch()
    {
        // Search takes ten fields by position, and every non-empty one must match the same title.
        Assert.Equal("Kytice, Erben Karel Jaromír; Mácha Karel Hynek\f", q.Search("", "karel", "", "1853", "", "", "", "", "", ""));
        // No title has karel, 1920 and odeon together, so nothing is found.
        Assert.Equal("", q.Search("", "karel", "", "1920", "odeon", "", "", "", "", ""));
        Assert.Equal("Ocelové město, Verne Jules\f", q.Search("", "", "", "", "", "paříž", "80-03", "bégum", "moře", ""));

        q.OnListSelection("časopis", 0);
        // Inside the časopis branch only magazines are searched.
        Assert.Equal("Květy 40, Redakce Květů\fVesmír 1, Redakce Vesmíru\fVesmír 12, Redakce Vesmíru\f",
            q.Search("", "", "", "", "", "praha", "", "", "", ""));
        q.OnListSelection("", 0);
        q.OnListSelection("nové tituly od 1.7.2018", 0);
        q.OnListSelection("časopis", 0);
        // The new-titles branch and its category both narrow the search.
        Assert.Equal("Květy 40, Redakce Květů\f", q.Search("", "", "", "", "", "", "", "", "", "praha"));
        q.OnListSelection("", 0);
        q.OnListSelection("rejstřík slov", 0);
        // From the keyword index a hit with no authors shows as "title, " with an empty author
        // part.
        Assert.Equal("Studie o čtení, \f", q.Search("", "", "", "", "", "brno", "", "", "", ""));
        q.OnListSelection("", 0);
        q.OnListSelection("rejstřík autorů", 0);
        q.OnListSelection("Karel", 0);
        // Within the author index the search stays among the titles under "Karel".
        Assert.Equal("R.U.R., Čapek Karel\f", q.Search("", "", "", "1920", "", "", "", "", "", ""));
        q.OnListSelection("", 0);
        q.OnListSelection("nové tituly od 1.7.2018", 0);
        q.OnListSelection("Vše", 0);
        Assert.Equal("Květy 40, Redakce Květů\fR.U.R., Čapek Karel\f", q.Search("", "", "", "", "", "praha", "", "", "", ""));
    }

    [Fact]
    public void TitleDetailsDownloadFieldsAndPrice()
    {
        string details = q.SelectedTitleDetails(0, "k1");
        // Details are CRLF-separated lines, most of them "label: value".
        Assert.StartsWith("R.U.R.\r\nAutoři: Čapek Karel\r\nDrama o robotech.\r\nTyp dokumentu: kniha\r\nID dokumentu: k1\r\n", details);
        // k1 shows a price of 0 and IsFree reports it free, while k2 at 1000 is not.
        Assert.EndsWith("Rozsah: 100 stran\r\nCena: 0\r\nNázev v originále: Rossum's Universal Robots\r\n", details);
        Assert.EndsWith("Cena: 1000\r\n", q.SelectedTitleDetails(0, "k2"));
        // The magazine issue number ends the details as "číslo:" with no space.
        Assert.EndsWith("Cena: 250\r\nčíslo:1\r\n", q.SelectedTitleDetails(0, "c1"));
        // A download record gives the id, title, size and category.
        Assert.Equal("k1\r\nR.U.R.\r\n120 kB\r\nkniha\r\n", q.SelectedTitleDownload(0, "k1"));
        Assert.Equal("R.U.R.\fČapek Karel\fDrama o robotech.\fkniha\fk1\f120 kB\f15.8.2018\fUTF-8\fhotovo\fPDF\fAventinum\f1920\fPraha\f80-01\f100 stran\fano\fRossum's Universal Robots\f",
            q.SelectedTitleFields(0, "k1"));
        Assert.EndsWith("\fano\f\f12\f", q.SelectedTitleFields(0, "c2"));
        Assert.True(q.IsFree(0, "k1"));
        Assert.False(q.IsFree(0, "k2"));

        // Without an id, Sel picks from the list on screen.
        q.OnListSelection("kniha", 0);
        q.OnListSelection("Vše", 0);
        // With an empty id the index picks from the "Vše" list: 1 is Ocelové město (k3), 0 is
        // Kytice and 2 is R.U.R.
        Assert.Equal("k3\r\nOcelové město\r\n300 kB\r\nkniha\r\n", q.SelectedTitleDownload(1, ""));
        Assert.StartsWith("Kytice\f", q.SelectedTitleFields(0, ""));
        Assert.False(q.IsFree(0, ""));
        Assert.StartsWith("R.U.R.\r\n", q.SelectedTitleDetails(2, ""));
    }

    [Fact]
    public void UnknownIdGivesEmptyAnswers()
    {
        // An unknown id gives empty details and fields, a download holding only the id, and counts
        // as free.
        Assert.Equal("", q.SelectedTitleDetails(0, "x9"));
        Assert.Equal("x9\r\n", q.SelectedTitleDownload(0, "x9"));
        Assert.Equal("", q.SelectedTitleFields(0, "x9"));
        Assert.True(q.IsFree(0, "x9"));
    }

    [Fact]
    public void FileThatFailsToLoadLeavesItsError()
    {
        Assert.False(q.DataOpen("missing.xml"));
        // A failed load keeps a message that names the file.
        Assert.Contains("missing.xml", q.GetErrorMessage());
    }

    [Fact]
    public void DataQueryOpensTheFixedCatalogue()
    {
        // DataQuery reads dokumenty.xml from the Documents folder, so the test writes a one-title
        // catalog there first.
        string file = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), "dokumenty.xml");
        File.WriteAllText(file, "<k><dokument><kategorie_dokumentu_nazev_cs>kniha"
            + "</kategorie_dokumentu_nazev_cs><typ_dokumentu_nazev_cs>sbírka</typ_dokumentu_nazev_cs></dokument></k>");
        q.OnListSelection("kniha", 0);
        // DataQuery returns the root list and clears the path left by the earlier selection.
        Assert.Equal(Root, q.DataQuery(""));
        Assert.Equal("", q.GetPath());
        Assert.Equal("Vše\fsbírka\f", q.OnListSelection("kniha", 0));
        File.Delete(file);
        // Once the file is gone DataQuery gives an empty list.
        Assert.Equal("", q.DataQuery(""));
        Assert.Equal("MiveroQuery OK v.1", q.GetInfo());
        Assert.Equal(1, q.GetQuery(0, ""));
        Assert.Equal(0, q.SetCallBack(0));
    }
}
