/*
 * Runs as a hidden tray program that links the PC with a paired Bluetooth phone. The constructor
 * reads the ini settings, starts ServerConnectThread to receive phone messages, and starts a
 * lookup of the paired device. The listener thread only stores each message in BtCommand and BtPar
 * and raises bNewCommandEvent. A 200 ms UI timer polls that flag and the ClassCommon flags, then
 * updates the tray icon, forwards touch gestures, hands SMS lists to clsDataChannel, or runs
 * scripts. Outgoing commands, from the hot key, the data channel or a script's reply, go through
 * SendCommand, which opens a new serial-port connection for each command.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using InTheHand.Net;
using InTheHand.Net.Bluetooth;
using InTheHand.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.IO;

namespace Dialer
{
    public partial class Form1 : Form
    {

        /// <summary>
        /// fold paths by Id, like: SHGetSpecialFolderPath(IntPtr.Zero, sbPath, (int)SpecialFolder.Personal, false);  
        /// </summary>

        [DllImport("shell32.dll", SetLastError = true)]
        private static extern uint SHGetSpecialFolderLocation(IntPtr hwndOwner, int nFolder, out IntPtr ppidl);
        /// <summary>
        /// Turns an item ID list, such as the one SHGetSpecialFolderLocation returns, into a file
        /// system path and writes it into the StringBuilder.
        /// </summary>
        [DllImport("shell32.dll")]
        public static extern bool SHGetPathFromIDList(IntPtr pidl, StringBuilder pszPath);

        /// <summary>
        /// Loads the [Application] keys into fields and ClassCommon, then fills SmileySet.
        /// Int32.Parse throws on a non-numeric hot key value. Because Dictionary.Add rejects keys
        /// that already exist, a second call on the same form throws.
        /// </summary>
        public void ReadSettings(string FileName)
        {
            IniFile ini = new IniFile(FileName);
     
            Command_cmd = ini.IniReadValue("Application", "cmd");
            Command_number = ini.IniReadValue("Application", "number");
            Command_sms = ini.IniReadValue("Application", "sms");
            Paired_Device = ini.IniReadValue("Application", "device");
            // Only the exact text "1" turns the mode on. An empty or missing value gives false.
            bWMTouchMode = ini.IniReadValue("Application", "wmtouch").Equals("1");
            String Temp;
            Temp = ini.IniReadValue("Application", "HotKeyCode");
            // An empty value falls back to 32. The shift value below falls back to 4.
            if (Temp.Length == 0) Temp = "32";
            ClassCommon.HotKeyCode = Int32.Parse(Temp);
            Temp = ini.IniReadValue("Application", "HotKeyShift");
            if (Temp.Length == 0) Temp = "4";
            ClassCommon.HotKeyShift = Int32.Parse(Temp);

            // Keys 56833–56847 (15 codes) get the first label and 56848–56863 (16 codes) get the
            // second. EventTimer_Tick looks up the char that follows 0xD83D in this table.
            for (int i = 56833; i < 56848; i++)
            {
                SmileySet.Add(i, "(úsměv)");
            }
            for (int i = 56848; i < 56864; i++)
            {
                SmileySet.Add(i, "(škleb)");
            }
        }

        /// <summary>
        /// Writes back only wmtouch, device and the two hot key values. The cmd, number and sms
        /// entries are read in ReadSettings but are not written here.
        /// </summary>
        public void SaveSettings(string FileName)
        {
            IniFile ini = new IniFile(FileName);
            // Uses the same "1"/"0" encoding that ReadSettings tests for.
            ini.IniWriteValue("Application", "wmtouch", bWMTouchMode ? "1" : "0");
            ini.IniWriteValue("Application", "device", Paired_Device);
            ini.IniWriteValue("Application", "HotKeyCode", ClassCommon.HotKeyCode.ToString());
            ini.IniWriteValue("Application", "HotKeyShift", ClassCommon.HotKeyShift.ToString());

        }

        private NetworkStream stream;
        private NotifyIcon ni;
        private MyNativeWindowListener nwl;

        /// <summary>
        /// Cache of discovered devices. GetServerDevice fills it only while it is empty, and
        /// DiscoverDevices clears it and runs a new inquiry. SelDevice indexes into it.
        /// </summary>
        private List<clsDevice> devices = new List<clsDevice>();
        private BluetoothClient bc = new BluetoothClient();
        
        /// <summary>
        /// Stays 0 until a device matches Paired_Device, so PhoneCall falls back to the first
        /// cached device.
        /// </summary>
        int SelDevice = 0;
        /// <summary>
        /// Null until a cached, authenticated device matches Paired_Device. SendCommand and
        /// ProcessRequest start a lookup while it is null.
        /// </summary>
        BluetoothAddress ClientAddress = null;
        BluetoothClient BTClient = new BluetoothClient();

        string Command_cmd = "";
        string Command_number = "";
        string Command_sms = "";
        /// <summary>
        /// Holds the device's ToString form, which is the value that GetServerDevice, SelectDevice
        /// and the device dialog compare against.
        /// </summary>
        string Paired_Device = "";
        Thread bluetoothServerThread = null;
        /// <summary>
        /// This is a Windows Forms timer, so Tick runs on the UI thread. All control updates for
        /// phone messages therefore happen there, not on the listener thread.
        /// </summary>
        System.Windows.Forms.Timer EventTimer = new System.Windows.Forms.Timer();
        /// <summary>
        /// The listener thread sets this after it writes BtCommand and BtPar. EventTimer_Tick
        /// clears it before it reads them.
        /// </summary>
        volatile bool bNewCommandEvent = false;
        string BtCommand = "";
        string BtPar = "";
        String KeyListen = "";
        /// <summary>
        /// Script named by the last script's reply. When it is set, the next phone message goes to
        /// this script instead of the actions table. It is cleared once it has run.
        /// </summary>
        String QueryScript = "";
        /// <summary>
        /// While set, each tick checks the ScriptRet value. RetWaitCnt counts those ticks and stops
        /// at 150, which is about 30 s at 200 ms per tick.
        /// </summary>
        bool bCheckResponse = false;
        int RetWaitCnt = 0;
        String IniFileName = "";
        /// <summary>
        /// Set by GetServerDevice when it matches the paired device. The next tick clears it and
        /// sends "control;1".
        /// </summary>
        Boolean NewConnection = false;
        ClassActions Actions = new ClassActions();
        ClassResponse Response = new ClassResponse();
        Boolean bWMTouchMode = false;
        /// <summary>
        /// When true, Form1_FormClosing cancels the close, so the window is only hidden. The tray
        /// and menu exit paths clear it to get a real shutdown.
        /// </summary>
        Boolean bAltF4 = false;
        ClsKeyHook KeyHook = new ClsKeyHook();
        string AppDataFolder = "";
        Dictionary<int, String> SmileySet = new Dictionary<int, String>();
        /// <summary>
        /// Settings are read before the listener starts and before the device lookup, because
        /// GetServerDevice matches against Paired_Device and the menu check mirrors bWMTouchMode.
        /// </summary>
        public Form1()
        {
            InitializeComponent();
            nwl = new MyNativeWindowListener(this);
            this.Visible = false;
            // Lets Form1_KeyDown and Form1_KeyUp see F4 before the focused control does.
            this.KeyPreview = true;

            this.ShowInTaskbar = false;
            // Gives the read-only boxes the captions of the labels next to them as their
            // accessible names.
            textBox1.AccessibleName = labelComm.Text;
            textBox2.AccessibleName = labelStatus.Text;
            System.Diagnostics.Debug.WriteLine("Form1_InitializeComponent ");
            openHelpToolStripMenuItem.BackColor = Color.Yellow;
            ovládáníWinMonitoruToolStripMenuItem.BackColor = Color.Yellow;
            onStartUpToolStripMenuItem.BackColor = Color.Yellow;
            hideFormToolStripMenuItem.BackColor = Color.Yellow;
            setDeviceToolStripMenuItem.BackColor = Color.Yellow;
            exitToolStripMenuItem.BackColor = Color.Yellow;
            // GetValue returns the "" default only when the key exists and the value is missing.
            // If the key itself is missing it returns null, and the concatenation then gives a
            // path beginning with a backslash.
            string DataFold = (String)Microsoft.Win32.Registry.GetValue(@"HKEY_CURRENT_USER\software\evririo\asistVoice", "DataSet", "");
            IniFileName = DataFold + "\\phonedir\\okoandroid.ini";
            ReadSettings(IniFileName);
            AppDataFolder = AppDomain.CurrentDomain.BaseDirectory;
            String ActFile = AppDataFolder + "actions.def";
            // A missing actions file only shows a message. Startup continues, and unmatched phone
            // messages fall through to default.vbs.
            if (!Actions.ReadFile(ActFile)) textBox2.Text = "Nenalezen soubor akcí.";
            try
            {
                // This catch only covers creating and starting the thread. Errors inside the
                // listener loop are handled in ServerConnectThread.
                bluetoothServerThread = new Thread(new ThreadStart(ServerConnectThread));
                bluetoothServerThread.Start();

            }
            catch (Exception Ex)
            {
                System.Diagnostics.Debug.WriteLine("ebt " + Ex.Message);
            }

            SubclassHWND tmp = new SubclassHWND();
            tmp.AssignHandle(this.Handle);

            // Syncs both check marks with the stored state: the ini flag and the "DialerBt" value
            // under the Run key.
            ovládáníWinMonitoruToolStripMenuItem.Checked = bWMTouchMode;
            Microsoft.Win32.RegistryKey startup = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", true);
            if (startup.GetValue("DialerBt") != null) onStartUpToolStripMenuItem.Checked = true;
            startup.Close();

            ContextMenu ni_menu = new ContextMenu();
            ni_menu.MenuItems.Add("Nastavení", new EventHandler(OnTrayShow));
            ni_menu.MenuItems.Add("Ukončit", new EventHandler(OnTrayExit));


            // Creating the container here lets Dispose in the designer part release the tray icon
            // together with the form.
            this.components = new System.ComponentModel.Container();
            this.ni = new System.Windows.Forms.NotifyIcon(this.components);
            this.ni.Icon = this.Icon;
            this.ni.Text = this.ProductName;
            this.ni.Visible = true;
            this.ni.ContextMenu = ni_menu;
            this.ni.Click += new System.EventHandler(OnTrayClick);
            textBox2.Text = "Inicializace";
            ClsAsistVoice.Init();
            // The same handle is passed to RemoveRef in Form1_FormClosing.
            ClsAsistVoice.AddRef((int)this.Handle);
            clsDataChannel.Open();
            // The 150-tick response limit in EventTimer_Tick depends on this interval. Doubling it
            // doubles the wait.
            EventTimer.Interval = 200;  //ms
            EventTimer.Tick += new EventHandler(EventTimer_Tick);
            EventTimer.Start();
            KeyHook.KeyHookStart();
            textBox2.Text = "Hledání zařízení";
            // The device lookup can run a Bluetooth inquiry, so it is moved off the UI thread.
            if (ClientAddress == null) this.ProcessGetServerDeviceAsync();


        }
        /// <summary>
        /// Awaits GetServerDevice on the thread pool. The rest of the method resumes on the UI
        /// thread, where textBox2 is updated and the result is spoken.
        /// </summary>
        private async void ProcessGetServerDeviceAsync()
        {

            string Dev = await Task.Run(() => GetServerDevice());
            // An empty result means no authenticated device matched Paired_Device.
            if (Dev.Length == 0)
            {
                textBox2.Text = "žádné zařízení není vybráno";
                ClsAsistVoice.SayIt(textBox2.Text);
            }
            else
            {
                textBox2.Text = Dev;
            }


        }

        private void OnTrayClick(object sender, EventArgs e)
        {
            ShowMainWindow();
        }

        private void OnTrayShow(object sender, EventArgs e)
        {
            ShowMainWindow();
        }
        private void ShowMainWindow()
        {
            this.Visible = true;
            // Undoes the Opacity = 0 set in OnLoad, which would otherwise keep the shown window
            // invisible.
            Opacity = 100;
            this.Show();
            this.WindowState = FormWindowState.Normal;
            System.Diagnostics.Debug.WriteLine("Form - set focus");
            this.Activate();
        }

        private void OnTrayExit(object sender, EventArgs e)
        {
            // Clearing the flag makes Form1_FormClosing run the full shutdown instead of
            // cancelling.
            bAltF4 = false;
            Close();
        }

        private void ContextMenuStrip_Click(object sender, EventArgs e)
        {
        }

        private void ContextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            e.Cancel = false;
        }

        private void button1_Click(object sender, EventArgs e)
        {
            DiscoverDevices();
        }

        private void button2_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Debug.WriteLine("list...");
            // Runs on the UI thread, so it blocks while a first discovery is in progress.
            textBox2.Text = GetServerDevice();
        }
        /// <summary>
        /// Discovers only while the cache is empty, then rebuilds ClassCommon.DeviceList with one
        /// line per authenticated device and a "&lt;sel&gt;" prefix on the match. Example: A and B
        /// authenticated with B equal to Paired_Device, and C not authenticated, gives
        /// "A\n&lt;sel&gt;B\n", SelDevice 1, and returns B's DeviceName. If several devices match,
        /// the last one wins. It returns "" when nothing matches.
        /// </summary>
        private String GetServerDevice()
        {
            String Ret = "";
            System.Diagnostics.Debug.WriteLine("BT Devices.entry");
            if (devices.Count == 0)
            {
                BluetoothDeviceInfo[] resultslist = bc.DiscoverDevices();
                for (int i = 0, n = resultslist.Length; i != n; ++i)
                {
                    clsDevice dr;
                    dr = new clsDevice(resultslist[i]);
                    devices.Add(dr);
                }
            }

            System.Diagnostics.Debug.WriteLine("BT Devices:");
            ClassCommon.DeviceList = "";

            for (int i = 0; i < devices.Count; i++)
            {

                System.Diagnostics.Debug.WriteLine(devices.ElementAt(i).ToString() + " " + devices.ElementAt(i).Address);
                // Devices that are not authenticated are neither listed nor selectable.
                if (devices.ElementAt(i).Authenticated)
                {
                    // The match uses the ToString form, while the name that is shown and returned
                    // is DeviceName.
                    if (devices.ElementAt(i).ToString().Equals(Paired_Device))
                    {
                        SelDevice = i;
                        ClientAddress = devices.ElementAt(i).Address;
                        System.Diagnostics.Debug.WriteLine("BT Server: " + devices.ElementAt(i).DeviceName);
                        ClassCommon.PairedDevice = devices.ElementAt(i).DeviceName;
                        ClassCommon.DeviceList += "<sel>";
                        ni.Text = this.ProductName + ": " + ClassCommon.PairedDevice + "(nepřipojeno)";
                        ni.BalloonTipTitle = this.ProductName;
                        // The timer reacts to this by sending "control;1" to the newly chosen
                        // device.
                        NewConnection = true;
                        Ret = ClassCommon.PairedDevice;
                    }
                    ClassCommon.DeviceList += devices.ElementAt(i).DeviceName + "\n";
                }

            }
            System.Diagnostics.Debug.WriteLine("BT Devices.Done");
            return Ret;
        }

        private void textBox1_KeyUp(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// Connects to the Handsfree service of the selected cached device, sends the text of
        /// textBox1 followed by CR in ASCII, and shows one reply. With an empty cache, ElementAt
        /// throws inside the first try and the method ends in the not-connected branch.
        /// </summary>
        private void PhoneCall()
        {

            textBox2.Text = "";
            BluetoothClient cl = new BluetoothClient();
            try
            {
                if (!cl.Connected) cl.Connect(devices.ElementAt(SelDevice).Address, InTheHand.Net.Bluetooth.BluetoothService.Handsfree);

            }
            catch (Exception Ex)
            {
                System.Diagnostics.Debug.WriteLine("Connection error: " + Ex.Message);
            }
            if (cl.Connected)
            {
                String toSend = "ATD123456789;\r";
                toSend = textBox1.Text + "\r";
                try
                {
                    NetworkStream stream = cl.GetStream();
                    Byte[] data = System.Text.Encoding.ASCII.GetBytes(toSend);
                    stream.Write(data, 0, data.Length);
                    textBox2.Text = toSend + "\r\n";
                    byte[] reader = new byte[200];
                    // Only one Read is made, so only the bytes that arrive in that call, at most
                    // 199, are shown.
                    stream.Read(reader, 0, 199);
                    System.Diagnostics.Debug.WriteLine("\r" + "-resp:" + System.Text.Encoding.ASCII.GetString(reader));
                    textBox2.Text += System.Text.Encoding.ASCII.GetString(reader);
                }
                catch (Exception Ex)
                {
                    System.Diagnostics.Debug.WriteLine("err " + Ex.Message);
                }
            }
            else
            {
                System.Diagnostics.Debug.WriteLine("err - not connected");
            }
            if (cl != null)
            {
                cl.Close();
            }
        }
        /// <summary>
        /// Opens a new connection to the serial-port service for each command, writes the command
        /// plus CR as UTF-8, and closes it. Nothing is read back here. Messages from the device
        /// arrive through ServerConnectThread.
        /// </summary>
        private void SendCommand(String Cmd)
        {
            BluetoothClient cl = new BluetoothClient();
            System.Diagnostics.Debug.WriteLine("Sending:" + Cmd);
            textBox1.Text = "Sent: " + Cmd;
            // A lookup that finds no match leaves ClientAddress null, and Connect then fails in
            // the catch below.
            if (ClientAddress == null) textBox2.Text = GetServerDevice();
            try
            {
                cl.Connect(ClientAddress, InTheHand.Net.Bluetooth.BluetoothService.SerialPort);
            }
            catch (Exception Ex)
            {
                textBox2.Text = TranslateMessage(Ex.Message, Cmd);
                ClsAsistVoice.SayIt(textBox2.Text + " " + textBox2.Text);
            }
            try
            {
                NetworkStream stream = cl.GetStream();
                Byte[] data = System.Text.Encoding.UTF8.GetBytes(Cmd + "\r");
                stream.Write(data, 0, data.Length);

            }
            catch (Exception Ex)
            {
                textBox2.Text = TranslateMessage(Ex.Message, Cmd);
                ClsAsistVoice.SayIt(textBox2.Text + " " + textBox2.Text);
                System.Diagnostics.Debug.WriteLine("Err Cmd:" + Ex.Message);
            }
            if (cl != null) cl.Close();
        }
        /// <summary>
        /// Replaces one exact English socket message with Czech text. For "control;1", the first
        /// command sent after a device is chosen, it also appends a hint to check the phone's
        /// Bluetooth and its companion app.
        /// </summary>
        private String TranslateMessage(String Message, String Cmd)
        {
            if (Message.Equals("The operation is not allowed on non-connected sockets.")) Message = "Chyba komunikace se zařízením.";
            if (Cmd.Equals("control;1"))
            {
                Message += " Zkontrolujte, zda má zařízení zapnutou komunikaci Bluetooth a spuštěnou aplikaci Asistent Link.";
            }
            
            
            return Message;
        }
        /// <summary>
        /// Handles one message read from clsDataChannel, with fields separated by ';':
        /// "call;number", "sms;number;text", "device;name" or "smslist;arg". A message with fewer
        /// than two fields is ignored.
        /// </summary>
        private void ProcessRequest()
        {

            String request = clsDataChannel.Read();
            System.Diagnostics.Debug.WriteLine("ClientMessage: " + request);
            String[] Arr = request.Split(';');
            if (Arr.Count() < 2) return;
            String c1 = Arr.ElementAt(0);
            String c2 = Arr.ElementAt(1);
            String c3 = "";
            // Only the third field is kept as the SMS text. For example, "sms;123;hi;there" sends
            // "hi".
            if (c1.Equals("sms") && Arr.Count() > 2) c3 = Arr.ElementAt(2);
            System.Diagnostics.Debug.WriteLine("c1: " + c1);
            System.Diagnostics.Debug.WriteLine("c2: " + c2);
            System.Diagnostics.Debug.WriteLine("c3: " + c3);
            if (c1.Equals("call") || c1.Equals("sms"))
            {

                // DiscoverDevices runs a new inquiry and selects the device, but it does not set
                // NewConnection, so no "control;1" is sent from this path.
                if (ClientAddress == null) DiscoverDevices();
                if (c1.Equals("call"))
                {
                    SendCommand("call;" + c2);
                   
                    ni.BalloonTipText = "Vytáčení " + c2;
                    ni.ShowBalloonTip(100);
                }
                else if (c1.Equals("sms"))
                {
                    SendCommand("sms;" + c2 + ";" + c3);
                    ni.BalloonTipText = "SMS " + c2;
                    ni.ShowBalloonTip(100);
                }


            }
            if (c1.Equals("device"))
            {
                // GetServerDevice reuses the cached list, so the new name matches only a device
                // already discovered.
                Paired_Device = c2;
                GetServerDevice();
            }
            if (c1.Equals("smslist"))
            {
                if (ClientAddress == null) DiscoverDevices();
                SendCommand("smslist;" + c2);
            }
        }
        private void button4_Click(object sender, EventArgs e)
        {
            ProcessRequest();


        }

        private void DoCommand()
        {
            Response.SetValue("ret2", "2");
            String Value = Response.CheckValue("ret2");
        }

        /// <summary>
        /// Connects the shared BTClient to the RFCOMM endpoint at ClientAddress, and only if it is
        /// not already connected.
        /// </summary>
        private void button5_Click(object sender, EventArgs e)
        {
            if (!BTClient.Connected)
            {

                System.Guid guid = BluetoothService.RFCommProtocol;

                BluetoothEndPoint ep = new BluetoothEndPoint(ClientAddress, guid);

                System.Diagnostics.Debug.WriteLine("BluetoothEndPoint: " + guid.ToString());

                try
                {
                    BTClient.Connect(ep);
                }
                catch (Exception Ex)
                {
                    System.Diagnostics.Debug.WriteLine("er.connect: " + Ex.Message);
                }
            }
            if (BTClient.Connected)
            {
                textBox2.Text = "Připojeno";
                ClsAsistVoice.SayIt(textBox2.Text);
                NetworkStream BTStream = BTClient.GetStream();
            }
            else
            {
                System.Diagnostics.Debug.WriteLine("NOT connected!!!!!");

            }
        }


        /// <summary>
        /// Runs every 200 ms on the UI thread, in this order: hot key, then data channel request,
        /// then new connection, and then either a new phone message or polling for a script reply.
        /// Because of the else-if, polling skips any tick on which a phone message arrives.
        /// </summary>
        private void EventTimer_Tick(object sender, EventArgs e)
        {
            if(ClassCommon.HotKey)
            {
                // The flag is cleared before sending, so one hot key press produces one "listen;"
                // command.
                ClassCommon.HotKey = false;
                SendCommand("listen;");
            }
            if (ClassCommon.NewRequest)
            {
                ProcessRequest();
                ClassCommon.NewRequest = false;
            }

            if (NewConnection)
            {
                NewConnection = false;
                textBox2.Text = "Připojování";
                SendCommand("control;1");
            }
            if (bNewCommandEvent)
            {
                bNewCommandEvent = false;
                textBox2.Text = "";
                // BtCommand is the 5-character code cut by the listener. For example, "*cntrlload"
                // shows "cntrl: load".
                textBox1.Text = BtCommand + ": " + BtPar;
                if (BtCommand.Contains("cntrl"))
                {
                    if (BtPar.Contains("load"))
                    {
                        ni.BalloonTipText = "Zařízení " + ClassCommon.PairedDevice + " připojeno";
                        ni.Text = this.ProductName + ": " + ClassCommon.PairedDevice + "(připojeno)";

                    }
                    else if (BtPar.Contains("init"))
                    {
                        ni.BalloonTipText = "Zařízení " + ClassCommon.PairedDevice + " připojeno";
                        ni.Text = this.ProductName + ": " + ClassCommon.PairedDevice + "(připojeno)";
                    }
                    else if (BtPar.Contains("close"))
                    {
                        ni.BalloonTipText = "Zařízení " + ClassCommon.PairedDevice + " odpojeno";
                        ni.Text = this.ProductName + ": " + ClassCommon.PairedDevice + "(Nepřipojeno)";

                    }
                    else
                    {
                        ni.BalloonTipText = "Zpráva ze zařízení " + BtPar;
                    }
                    textBox2.Text = ni.Text;
                    ni.ShowBalloonTip(100);
                }
                else if (BtCommand.Contains("touch"))
                {
                    // This flag follows the WinMonitor menu check and is saved on exit.
                    if (bWMTouchMode)
                    {
                        ClassWmTouch.SendCommand(BtPar);
                    }
                    else
                    {

                        // These are separate ifs, so a parameter that contains two keywords runs
                        // both scripts. The names carry no folder, unlike the action scripts
                        // below, which get the AppDataFolder prefix.
                        if (BtPar.Contains("up")) RunScript("g_up.vbs", BtPar);
                        if (BtPar.Contains("down")) RunScript("g_down.vbs", BtPar);
                        if (BtPar.Contains("left")) RunScript("g_left.vbs", BtPar);
                        if (BtPar.Contains("right")) RunScript("g_right.vbs", BtPar);
                        if (BtPar.Contains("tap")) RunScript("g_tap.vbs", BtPar);
                    }
                }
                else
                {
                    if (BtCommand.Contains("smlst"))
                    {
                        textBox2.Text = "Přijato: sms list";
                        ClsAsistVoice.SayIt(textBox2.Text);
                        // Each 0xD83D char is dropped, and the char that follows it is replaced by
                        // its SmileySet label, or by "(emotikon)" when it is not in the table.
                        // Example: 'A', 0xD83D, 56840, 'B' becomes "A(úsměv)B". A 0xD83D at the
                        // very end is dropped with nothing appended.
                        if(BtPar.Contains('\ud83d'))
                        {
                            StringBuilder sb = new StringBuilder();
                            bool subst = false;
                            foreach(Char c in BtPar)
                            {
                                int ci = c;
                                if (subst)
                                {
                                    String Value;
                                    if (!SmileySet.TryGetValue(ci, out Value)) Value = "(emotikon)";
                                    sb.Append(Value);
                                    subst = false;
                                }
                                else
                                {
                                  if(ci== 0xd83d)  subst = true;
                                  if(!subst)sb.Append(c);
                                }
                                

                            }

                            BtPar = sb.ToString();
                        }
                        // The "<smslist>" prefix marks the payload for whatever reads the data
                        // channel.
                        clsDataChannel.Write("<smslist>" + BtPar);
                        
                    }
                    else if (QueryScript.Length > 0)
                    {
                        // ScriptRet is emptied before the script starts, so an old reply is not
                        // mistaken for this script's answer.
                        Response.SetValue("ScriptRet", "");
                        RunScript(QueryScript, BtPar);
                        QueryScript = "";
                        bCheckResponse = true;
                        RetWaitCnt = 0;
                    }
                    else
                    {
                        // Looks up the script for this parameter in the actions table. An empty
                        // result falls back to default.vbs in the program folder.
                        String Act = Actions.GetAction(BtPar);
                        if (Act.Length > 0)
                        {
                            Response.SetValue("ScriptRet", "");
                            RunScript(AppDataFolder + Act, BtPar);
                            bCheckResponse = true;
                            RetWaitCnt = 0;
                        }
                        else
                        {
                            Response.SetValue("ScriptRet", "");
                            RunScript(AppDataFolder + "default.vbs", BtPar);
                            bCheckResponse = true;
                            RetWaitCnt = 0;
                        }
                    }
                }
            }
            else if (bCheckResponse)
            {
                // With 150 ticks of 200 ms each, a script has about 30 s to write its reply before
                // polling stops.
                RetWaitCnt += 1;
                if (RetWaitCnt > 150)
                {
                    bCheckResponse = false;
                }
                else
                {
                    String ret = Response.CheckValue("ScriptRet");
                    // A non-empty reply names the next script. For example, "ask.vbs" sends
                    // "listen;ask.vbs" to the phone, and the next phone message then runs ask.vbs
                    // with that message as its argument. The reply "quit" ends the chain.
                    if (ret != null && ret.Length > 0)
                    {
                        bCheckResponse = false;
                        if (ret.Equals("quit")) return;
                        SendCommand("listen;" + ret);
                        QueryScript = ret;

                    }
                }
            }
        }
        /// <summary>
        /// Starts the script without waiting for it. Quotes are removed from the parameter and the
        /// whole parameter is wrapped in one pair of quotes, so `say "hi"` becomes the single
        /// argument `"say hi"`. Start failures are only logged.
        /// </summary>
        private void RunScript(String Script, String Par)
        {
            try
            {
                System.Diagnostics.Process p = new System.Diagnostics.Process();
                p.StartInfo.FileName = Script;
                p.StartInfo.Arguments = "\"" + (Par ?? "").Replace("\"", "") + "\"";
                p.Start();
                textBox2.Text = Script;
            }
            catch (Exception Ex)
            {
                System.Diagnostics.Debug.WriteLine(Ex.Message);
            }
        }
        /// <summary>
        /// Always runs a new inquiry, unlike GetServerDevice. It replaces the cache and lets
        /// SelectDevice pick the match.
        /// </summary>
        private void DiscoverDevices()
        {

            devices.Clear();
            BluetoothDeviceInfo[] resultslist = bc.DiscoverDevices();
            for (int i = 0, n = resultslist.Length; i != n; ++i)
            {
                clsDevice dr;
                dr = new clsDevice(resultslist[i]);
                devices.Add(dr);
            }
            SelectDevice();
        }


        static BluetoothClient BTcl = new BluetoothClient();
        static NetworkStream cl_stream = null;
        private static void Connect(IAsyncResult result)
        {
            if (result.IsCompleted)
            {
                System.Diagnostics.Debug.WriteLine("Is connected: " + BTcl.Connected.ToString());
                if (!BTcl.Connected) return;
                cl_stream = BTcl.GetStream();
                if (cl_stream.CanRead)
                {
                    byte[] myReadBuffer = new byte[1024];
                    StringBuilder myCompleteMessage = new StringBuilder();
                    int numberOfBytesRead = 0;
                    System.Diagnostics.Debug.WriteLine("reading start");

                    System.Diagnostics.Debug.WriteLine("You received the following message: " +
                                 myCompleteMessage);
                }
                else
                {
                    System.Diagnostics.Debug.WriteLine("Sorry.  You cannot read from this NetworkStream.");
                }
                System.Diagnostics.Debug.WriteLine("done");
            }

        }

        /// <summary>
        /// Appends every cached device to textBox2 without clearing it first and marks the match
        /// with " - selected". The last match wins. Unlike GetServerDevice, it does not update
        /// ClassCommon or NewConnection.
        /// </summary>
        private void SelectDevice()
        {

            System.Diagnostics.Debug.WriteLine("SelectDevice:");

            for (int i = 0; i < devices.Count; i++)
            {
                textBox2.Text += devices.ElementAt(i).ToString();

                if (devices.ElementAt(i).Authenticated)
                {
                    if (devices.ElementAt(i).ToString().Equals(Paired_Device))
                    {
                        SelDevice = i;
                        ClientAddress = devices.ElementAt(i).Address;
                        textBox2.Text += " - selected";


                    }
                }
                textBox2.Text += "\r\n";
            }


        }

        private void Form1_Activated(object sender, EventArgs e)
        {
            this.Text = this.ProductName;
            // The four buttons are hidden each time the window is activated, so only the menu and
            // the status boxes stay visible.
            button1.Visible = false;
            button2.Visible = false;
            button4.Visible = false;
            button5.Visible = false;
        }

        /// <summary>
        /// Static flag checked on each pass of the listener loop. Form1_FormClosing clears it to
        /// end the loop.
        /// </summary>
        private static Boolean bActiveServer = false;

        /// <summary>
        /// Listens on the standard Serial Port Profile UUID. Each accepted client is read until the
        /// phone closes the link, and the message is decoded as UTF-8. It is used only if it
        /// contains '*': chars 1–5 become BtCommand and the rest becomes BtPar. Pending is polled
        /// so the loop can notice bActiveServer turning false.
        /// </summary>
        public void ServerConnectThread()
        {
            System.Diagnostics.Debug.WriteLine("---ServerConnectThread---");

            Guid myServiceUuid = new Guid("00001101-0000-1000-8000-00805F9B34FB");
            bActiveServer = true;
            BluetoothListener bluetoothListener = new BluetoothListener(myServiceUuid);
            bluetoothListener.Start();
            System.Diagnostics.Debug.WriteLine("---Server Init---");
            while (bActiveServer)
            {
                try
                {
                    byte[] data = new byte[1024];

                    if (bluetoothListener.Pending())
                    {
                        BluetoothClient cl = bluetoothListener.AcceptBluetoothClient();
                        NetworkStream stream = cl.GetStream();
                        // The message is all that the phone sends before it ends the connection.
                        System.IO.MemoryStream message = new System.IO.MemoryStream();
                        int bytesRead;
                        while ((bytesRead = stream.Read(data, 0, data.Length)) > 0) message.Write(data, 0, bytesRead);
                        cl.Dispose();
                        String read = Encoding.UTF8.GetString(message.ToArray());
                        // The check only needs a '*' somewhere, but the cut assumes it is the
                        // first char. A message shorter than 6 chars makes Substring throw, and
                        // the catch then ends the loop and stops the listener.
                        if (read.Contains("*"))
                        {
                            System.Diagnostics.Debug.WriteLine("client data: " + read);
                            BtCommand = read.Substring(1, 5);
                            BtPar = read.Substring(6);
                            // The flag is raised only after both fields are written, because the
                            // timer reads them as soon as it sees the flag.
                            bNewCommandEvent = true;
                        }
                    }

                }
                catch (Exception Ex)
                {
                    System.Diagnostics.Debug.WriteLine("data.err " + Ex.Message);
                    break;
                }
            }
            bluetoothListener.Stop();
        }

        private void Form1_FormClosed(object sender, FormClosedEventArgs e)
        {
        }

        /// <summary>
        /// With bAltF4 set, the close is cancelled and the form stays hidden. Otherwise it releases
        /// the voice reference, stops the key hook, saves settings, signals the listener thread,
        /// closes the data channel and removes the tray icon.
        /// </summary>
        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (bAltF4)
            {
                System.Diagnostics.Debug.WriteLine("hiding....");
                e.Cancel = true;
            }
            else
            {
                ClsAsistVoice.RemoveRef((int)this.Handle);
                KeyHook.KeyHookStop();
                SaveSettings(IniFileName);
                if (bActiveServer)
                {
                    // This only signals the listener thread, which stops at its next loop pass and
                    // then calls Stop on the listener.
                    bActiveServer = false;
                }

                clsDataChannel.Close();
                ni.Visible = false;
                ni.Dispose();
            }
        }

        private void textBox1_TextChanged(object sender, EventArgs e)
        {

        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            bAltF4 = false;
            Close();
        }

        private void ovládáníWinMonitoruToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // CheckOnClick has already toggled Checked when Click fires, so the field takes the
            // new state.
            bWMTouchMode = ovládáníWinMonitoruToolStripMenuItem.Checked;
        }

        private void hideFormToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Hide();
        }

        /// <summary>
        /// Lists the cached devices in their ToString form and preselects the current one. If the
        /// choice changes, GetServerDevice runs again, which also sets NewConnection, so the next
        /// tick sends "control;1" to the new device.
        /// </summary>
        private void setDeviceToolStripMenuItem_Click(object sender, EventArgs e)
        {
            FormSelectDevice SelForm = new FormSelectDevice();
            int DevIndex = -1;
            for (int i = 0; i < devices.Count; i++)
            {
                String Dev = devices.ElementAt(i).ToString();
                if (Dev.Equals(Paired_Device)) DevIndex = i;
                SelForm.AddDevice(Dev);
            }
            if (DevIndex > -1) SelForm.SelectDevice(DevIndex);
            SelForm.ShowDialog();
            string NewDev = SelForm.SelDevName;
            if (!NewDev.Equals(Paired_Device))
            {
                System.Diagnostics.Debug.WriteLine("sel change " + NewDev);
                Paired_Device = NewDev;
                textBox2.Text = GetServerDevice();
            }
        }

        /// <summary>
        /// Hiding the window and setting Opacity to 0 before base.OnLoad keeps the form from
        /// appearing at startup. base.OnLoad raises Load, so Form1_Load runs after these lines.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            Visible = false;  // Hide form window.  
            ShowInTaskbar = false; // Remove from taskbar.  
            Opacity = 0;
            base.OnLoad(e);
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            String[] CommandArgs = Environment.GetCommandLineArgs();
            string Arg = "";
            if (CommandArgs.Length > 1)
            {
                Arg = CommandArgs[1];
            }
            // Only an exact "/show" as the first argument opens the window at start.
            if (Arg.Equals("/show"))
            {
                ShowMainWindow();
            }
            else
            {
                // Otherwise the form stays hidden and is given an owner with a tool-window border
                // and no taskbar button.
                System.Windows.Forms.Form form = new System.Windows.Forms.Form();
                form.FormBorderStyle = FormBorderStyle.FixedToolWindow;
                form.ShowInTaskbar = false;
                this.Owner = form;
            }

        }

        /// <summary>
        /// Toggles the "DialerBt" value under the Run key based on whether it exists. When adding
        /// it, the executable path is stored in quotes with any '/' turned into '\'.
        /// </summary>
        private void onStartUpToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Microsoft.Win32.RegistryKey startup = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", true);
            if (startup.GetValue("DialerBt") == null)
            {
                string p = Application.ExecutablePath.ToString();
                p = p.Replace("/", "\\");
                startup.SetValue("DialerBt", "\"" + p + "\"");
                onStartUpToolStripMenuItem.Checked = true;
            }
            else
            {
                startup.DeleteValue("DialerBt");
                onStartUpToolStripMenuItem.Checked = false;
            }
            startup.Close();
        }

        private void Form1_KeyDown(object sender, KeyEventArgs e)
        {
            // Any key press clears the flag. F4, with or without Alt, sets it, so a close request
            // that follows is cancelled in Form1_FormClosing.
            bAltF4 = false;
            if (e.KeyCode == Keys.F4)
            {
                bAltF4 = true;
                e.SuppressKeyPress = true;
            }
        }

        private void Form1_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F4)
            {
                bAltF4 = true;
                e.SuppressKeyPress = true;
                // Releasing F4 hides the window and leaves the flag set.
                this.Hide();
            }
        }

        private void lblStatus_TextChanged(object sender, EventArgs e)
        {

        }

        private void openHelpToolStripMenuItem_Click(object sender, EventArgs e)
        {
            String Path = "";
            String HelpApp = "";
            // The help viewer and the help page are both found under the install path stored in
            // this registry value.
            String Inst = (String)Microsoft.Win32.Registry.GetValue(@"HKEY_CURRENT_USER\SOFTWARE\EVRIRIO\Common", "Path",null); 
            HelpApp = Inst + "\\webtext\\webtext.exe";
            Path = Inst + "\\help\\asistent\\okoandroid.htm";
            System.Diagnostics.Process p = new System.Diagnostics.Process();
            p.StartInfo.FileName = HelpApp;
            p.StartInfo.Arguments = "\"" + Path + "\"";
            p.Start();

        }
    }
}
