/*
 * Signs in to the Google Contacts service with the username and password typed into the window and
 * lists the signed-in user's contacts in a text box. The click handler checks the fields and locks
 * the inputs. It then calls Login to build and verify the service, and GetContacts to read the
 * feed. Login sets the shared service field and loggedIn flag and Logout clears them, so Login
 * must succeed before GetContacts runs.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Google.GData.Client;
using Google.GData.Extensions;

using Google.GData.Contacts;


namespace WpfApplication1
{
    /// <summary>
    /// Interaction logic for Window1.xaml
    /// </summary>
    public partial class Window1 : Window
    {
        /// <summary>
        /// Null until Login creates it, and null again after Logout or a failed sign-in;
        /// GetContacts uses it without checking.
        /// </summary>
        private ContactsService service;
        /// <summary>
        /// Set only after the verification query in Login succeeds; Login refuses to run while it
        /// is true.
        /// </summary>
        public bool loggedIn = false;

        public Window1()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        public void Login(string username, string password)
        {
            if (loggedIn)
            {
                // A second Login with no Logout in between throws rather than replacing the
                // current service.
                throw new ApplicationException("Already logged in.");
            }
            else
            {
                try
                {
                    service = new ContactsService("ContactsSample");

                    ((GDataRequestFactory)service.RequestFactory).KeepAlive = false;

                    service.setUserCredentials(username, password);

                    // Setting credentials sends nothing, so this one-entry query makes the service
                    // authenticate and bad credentials surface here as an AuthenticationException.
                    ContactsQuery query = new ContactsQuery(ContactsQuery.CreateContactsUri("default"));
                    query.NumberToRetrieve = 1;
                    service.Query(query);

                    loggedIn = true;
                }
                catch (AuthenticationException ex)
                {
                    // Resets state so a later Login can try again; exceptions of other types pass
                    // through without this reset.
                    loggedIn = false;
                    service = null;
                    throw ex;
                }
            }
        }

        public void Logout()
        {
            loggedIn = false;
            service = null;

        }

        public ContactsFeed GetContacts() {
            // Unlike the check in Login, this query sets no entry limit.
            ContactsQuery query = new ContactsQuery(ContactsQuery.CreateContactsUri("default"));

            return service.Query(query);
        }

        private void LoginButton_Click(object sender, RoutedEventArgs e)
        {
            // Both fields are checked here so no request is sent without them.
            if (Username.Text == "")
            {
                MessageBox.Show("Please specify a username", "No user name", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            else if (Password.Password == "")
            {
                MessageBox.Show("Please specify a password", "No password", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            else
            {
                try
                {
                    // Inputs are locked before the network calls and unlocked only on failure, so
                    // after success the form stays disabled.
                    LoginButton.Content = "Logging in...";
                    LoginButton.IsEnabled = false;
                    Username.IsEnabled = false;
                    Password.IsEnabled = false;

                    Login(Username.Text, Password.Password);
                    ContactsFeed query = GetContacts();

                    foreach (ContactEntry tmpEntry in query.Entries)
                    {
                        // An entry without a primary email shows as "Name <>", followed by one
                        // tab-indented line per address.
                        string primaryAddress = tmpEntry.PrimaryEmail != null ? tmpEntry.PrimaryEmail.Address : "";
                        Display.AppendText(tmpEntry.Title.Text+" <" + primaryAddress +">\n");
                        foreach (EMail email in tmpEntry.Emails)
                        {
                            Display.AppendText("\t" + email.Address + "\n");
                        }
                    }

                    LoginButton.Content = "Logged In";
                    StatusLabel.Content = "Listing contacts";
                }
                catch (Exception ex)
                {
                    // This handles any failure, including one while reading contacts, and contacts
                    // already appended stay in Display. Logging out lets the next click log in again.
                    Logout();
                    LoginButton.IsEnabled = true;
                    Username.IsEnabled = true;
                    Password.IsEnabled = true;
                    LoginButton.Content = "Login";
                    StatusLabel.Content = "Error authenticating";

                    MessageBox.Show("Error logging in: " + ex.Message, "Login Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }
        }
    }
}
