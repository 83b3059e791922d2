// Stand-in for Google's GData client (Google.GData.Client, Google.GData.Extensions,
// Google.GData.Contacts), which no registry here serves, and for the Google Contacts sign-in and
// contacts service behind it. Only the members that Window1.xaml.cs calls. The contacts of a user
// are read from the file USER.contacts beside the program, one contact a line:
// "name;address;address..." (the first address is the primary one). A user with no such file fails
// to sign in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Google.GData.Client
{
    public class AuthenticationException : Exception
    {
        public AuthenticationException(string message) : base(message) { }
    }

    public class GDataRequestFactory
    {
        public bool KeepAlive { get; set; }
    }

    public class AtomTextConstruct
    {
        public string Text { get; set; }
    }
}

namespace Google.GData.Extensions
{
    public class EMail
    {
        public string Address { get; set; }
    }
}

namespace Google.GData.Contacts
{
    using Google.GData.Client;
    using Google.GData.Extensions;

    public class ContactsQuery
    {
        // The stand-in serves only the signed-in user's contacts, so the uri picks nothing.
        public ContactsQuery(string uri) { }

        public int NumberToRetrieve { get; set; }

        public static string CreateContactsUri(string user)
        {
            return "contacts/" + user;
        }
    }

    public class ContactEntry
    {
        public AtomTextConstruct Title = new AtomTextConstruct();
        public List<EMail> Emails = new List<EMail>();

        public EMail PrimaryEmail
        {
            get { return Emails.FirstOrDefault(); }
        }
    }

    public class ContactsFeed
    {
        public List<ContactEntry> Entries = new List<ContactEntry>();
    }

    public class ContactsService
    {
        string user = "";

        public ContactsService(string applicationName) { }

        public GDataRequestFactory RequestFactory { get; } = new GDataRequestFactory();

        public void setUserCredentials(string username, string password)
        {
            user = username;
        }

        public ContactsFeed Query(ContactsQuery query)
        {
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, user + ".contacts");
            if (!File.Exists(file)) throw new AuthenticationException("Invalid credentials");

            ContactsFeed feed = new ContactsFeed();
            foreach (string line in File.ReadAllLines(file).Where(l => l.Trim().Length > 0))
            {
                if (query.NumberToRetrieve > 0 && feed.Entries.Count == query.NumberToRetrieve) break;
                string[] f = line.Split(';');
                ContactEntry entry = new ContactEntry();
                entry.Title.Text = f[0].Trim();
                entry.Emails.AddRange(f.Skip(1).Select(a => new EMail { Address = a.Trim() }));
                feed.Entries.Add(entry);
            }
            return feed;
        }
    }
}
