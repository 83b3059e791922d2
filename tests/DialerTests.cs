/*
 * Drives the Dialer end to end on Linux. Each DialerRun sets up a fresh temporary data folder,
 * registry values, bluetooth.ini and actions.def, then shows a Form1. Loopback listeners stand in
 * for the phone and a tablet, and the run captures the suite stubs' console output. Tests play the
 * phone with Send, a suite client with Request, and the user with menu clicks and xdotool keys.
 * They wait with Until, which pumps Form1's messages while it polls. Commands the devices get
 * arrive in the Phone and Tablet collections, and scripts log each run to scripts.log in the data
 * folder.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Dialer;
using Microsoft.Win32;
using Xunit;

/// <summary>
/// Runs Form1 as the program does, plays the phone on loopback and the suite's client through the
/// data channel. Each run gets its own ports.
/// </summary>
public sealed class DialerRun : IDisposable
{
    // The program's folder as Form1 joins it with a file name (under xunit it has no trailing '/').
    public static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;
    /// <summary>
    /// One folder per run, named by a new Guid, so each run's ini, request, answer and log files
    /// start fresh.
    /// </summary>
    public readonly string Data = Path.Combine(Path.GetTempPath(), "dialer-" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// Each element is the whole text that one connection carried, such as "control;1\r".
    /// </summary>
    public readonly BlockingCollection<string> Phone = new BlockingCollection<string>();
    public readonly BlockingCollection<string> Tablet = new BlockingCollection<string>();
    /// <summary>
    /// Takes everything written to Console while the run lasts, which is where the suite stubs
    /// print "asistVoice: ..." and "WinMonitor: ...".
    /// </summary>
    public readonly StringWriter Out = new StringWriter();
    public Form1 Form;
    readonly TcpListener phone, tablet;
    /// <summary>
    /// The Dialer's own listening port, written as port= in bluetooth.ini so that Send reaches it.
    /// </summary>
    readonly int pcPort;
    readonly TextWriter stdout = Console.Out;

    // A device's RFCOMM service: each command it gets goes into the collection.
    static TcpListener Listen(BlockingCollection<string> into, bool up)
    {
        TcpListener l = new TcpListener(IPAddress.Loopback, FreePort());
        // An unstarted listener still holds its port number, but nothing accepts on it, so a
        // connection to it is refused; UnreachablePhoneGivesCommunicationError relies on this.
        if (!up) return l;
        l.Start();
        new Thread(() =>
        {
            // Stopping the listener in Dispose makes AcceptTcpClient throw, which ends this
            // background thread.
            try
            {
                // One connection carries one command: the text is read until the sender closes the
                // connection.
                while (true)
                    using (TcpClient c = l.AcceptTcpClient())
                        into.Add(new StreamReader(c.GetStream(), Encoding.UTF8).ReadToEnd());
            }
            catch (Exception) { }
        }) { IsBackground = true }.Start();
        return l;
    }

    // An executable shell script that logs its name and argument, then runs body.
    public void Script(string path, string body)
    {
        // Each run of the script appends "NAME ARG" to scripts.log, for example "g_up.vbs up",
        // which the tests search through Log.
        File.WriteAllText(path, "#!/bin/sh\nprintf '%s %s\\n' \"$(basename $0)\" \"$1\" >> " + Data + "/scripts.log\n" + body + "\n");
        // chmod must finish before any test starts the script, hence WaitForExit.
        Process.Start("chmod", "+x " + path).WaitForExit();
    }

    public string Log
    {
        get { return File.Exists(Data + "/scripts.log") ? File.ReadAllText(Data + "/scripts.log") : ""; }
    }

    static int FreePort()
    {
        // Port 0 lets the system pick a free port; the listener is stopped at once so that the
        // caller can bind that port.
        TcpListener l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    public DialerRun(string device = "Telefon", bool phoneUp = true)
    {
        Directory.CreateDirectory(Path.Combine(Data, "phonedir"));
        // The device= value is the device Form1 pairs with at start; an empty value gives the
        // no-device case.
        File.WriteAllText(Path.Combine(Data, "phonedir", "okoandroid.ini"), "[Application]\ndevice=" + device + "\n");
        // clsDataChannel reads DataSet and works in its phonedir subfolder.
        Registry.SetValue(@"HKEY_CURRENT_USER\software\evririo\asistVoice", "DataSet", Data);
        // The help test expects webtext.exe under this path.
        Registry.SetValue(@"HKEY_CURRENT_USER\SOFTWARE\EVRIRIO\Common", "Path", Data);
        // Without this, OpenSubKey of the Run key in the startup test would give null in a fresh
        // registry.
        Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run").Close();
        phone = Listen(Phone, phoneUp);
        tablet = Listen(Tablet, true);
        pcPort = FreePort();
        // Three devices in a fixed order. Telefon is paired and on the phone listener, Sluchátka
        // is not paired and on a port nobody listens on, and Tablet is paired and on the tablet
        // listener. The menu test picks Tablet at index 2.
        File.WriteAllText(Path.Combine(Bin, "bluetooth.ini"), "port=" + pcPort + "\ndevice=Telefon;00:11;1;" + ((IPEndPoint)phone.LocalEndpoint).Port
            + "\ndevice=Sluchátka;00:12;0;" + FreePort() + "\ndevice=Tablet;00:13;1;" + ((IPEndPoint)tablet.LocalEndpoint).Port + "\n");
        // ClassActions matches keys ignoring case, so "*speakPočasí" finds počasí.
        File.WriteAllText(Bin + "actions.def", "# test\npočasí=pocasi.vbs\n");
        // Form1 starts the gesture scripts and a script's answer from the working folder, the rest from its own.
        foreach (string script in new[] { "g_up.vbs", "g_down.vbs", "g_left.vbs", "g_right.vbs", "g_tap.vbs", "odpoved.vbs", Bin + "pocasi.vbs", Bin + "default.vbs" })
            Script(script, "");
        Console.SetOut(Out);
        ClassCommon.PairedDevice = ""; // as in a new process
        Form = new Form1();
        Form.Show();
    }

    /// <summary>
    /// Pumps the message loop with DoEvents so that Form1's timers and events run on this thread,
    /// polling every 10 ms. Returns false when ms passes first, so Until(() =&gt; false, n) is a
    /// plain n ms pump.
    /// </summary>
    public static bool Until(Func<bool> condition, int ms = 5000)
    {
        Stopwatch sw = Stopwatch.StartNew();
        while (sw.ElapsedMilliseconds < ms)
        {
            Application.DoEvents();
            if (condition()) return true;
            Thread.Sleep(10);
        }
        return false;
    }

    // The next command the device got, "" when none came.
    public static string Next(BlockingCollection<string> device, int ms = 5000)
    {
        string cmd = "";
        return Until(() => device.TryTake(out cmd), ms) ? cmd : "";
    }

    public string Next(int ms = 5000)
    {
        return Next(Phone, ms);
    }

    /// <summary>
    /// Plays the phone: one connection to the Dialer's port per message, closed at once, which ends
    /// the message.
    /// </summary>
    public void Send(string text)
    {
        using (TcpClient c = new TcpClient())
        {
            c.Connect(IPAddress.Loopback, pcPort);
            byte[] b = Encoding.UTF8.GetBytes(text);
            c.GetStream().Write(b, 0, b.Length);
        }
    }

    public void Request(string text)
    {
        // Written whole, then named, so that the channel never reads half a request.
        File.WriteAllText(Path.Combine(Data, "phonedir", "request.tmp"), text);
        File.Move(Path.Combine(Data, "phonedir", "request.tmp"), Path.Combine(Data, "phonedir", "request.txt"));
    }

    public T Get<T>(string field)
    {
        // GetField gives null for a name Form1 lacks, so a renamed field fails here with a
        // NullReferenceException.
        return (T)typeof(Form1).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form);
    }

    public string Status
    {
        get { return Get<TextBox>("textBox2").Text; }
    }

    // Runs act once, ms from now, from the message loop of this thread.
    public static void After(int ms, Action act)
    {
        // A Windows Forms timer ticks only while this thread pumps messages, through Until or a
        // modal dialog.
        System.Windows.Forms.Timer t = new System.Windows.Forms.Timer { Interval = ms };
        // Disposing the timer in its first tick makes the action run only once.
        t.Tick += (s, e) => { t.Dispose(); act(); };
        t.Start();
    }

    // Keys pressed on Form1's window, as X delivers them.
    public void Keys(string keys)
    {
        // WaitForExit means xdotool has sent the keys by the time this returns.
        Process.Start("xdotool", "key --window " + Form.Handle + " " + keys).WaitForExit();
    }

    public void Click(string menuItem)
    {
        Get<ToolStripMenuItem>(menuItem).PerformClick();
    }

    public void Dispose()
    {
        // Exits through the menu as a user would, unless the form is already disposed.
        if (!Form.IsDisposed) Click("exitToolStripMenuItem");
        // One Form1 a process would end its timer with the process; the next run must not see it tick.
        Get<System.Windows.Forms.Timer>("EventTimer").Stop();
        // Pumps for 300 ms so that messages queued by the exit are handled before the console and
        // the folder go.
        Until(() => false, 300);
        Console.SetOut(stdout);
        // Stopping the listeners ends their accept threads.
        phone.Stop();
        tablet.Stop();
        Directory.Delete(Data, true);
    }
}

public class DialerTests
{
    [Fact]
    public void StartsPairsWithTheIniDeviceAndSendsControl()
    {
        using (DialerRun run = new DialerRun())
        {
            // Form1's first command to the paired device is control;1, and every command ends in
            // \r.
            Assert.Equal("control;1\r", run.Next());
            Assert.Equal("OkoAndroid: Telefon(nepřipojeno)", run.Get<NotifyIcon>("ni").Text);
        }
    }

    [Fact]
    public void WithoutPairedDeviceSaysSoAndSendsNothing()
    {
        using (DialerRun run = new DialerRun(""))
        {
            // With device= empty, Form1 reports through its status box and through speech, and
            // connects to no device.
            Assert.True(DialerRun.Until(() => run.Status == "žádné zařízení není vybráno"));
            Assert.Contains("asistVoice: žádné zařízení není vybráno", run.Out.ToString());
            Assert.Equal("", run.Next(1000));
        }
    }

    [Fact]
    public void UnreachablePhoneGivesCommunicationError()
    {
        // With phoneUp false, Telefon's port refuses connections.
        using (DialerRun run = new DialerRun("Telefon", false))
        {
            const string error = "Chyba komunikace se zařízením. Zkontrolujte, zda má zařízení zapnutou komunikaci Bluetooth a spuštěnou aplikaci Asistent Link.";
            Assert.True(DialerRun.Until(() => run.Status == error));
            Assert.Contains("asistVoice: " + error, run.Out.ToString());
        }
    }

    [Fact]
    public void ControlMessagesUpdateTheTrayText()
    {
        using (DialerRun run = new DialerRun())
        {
            NotifyIcon ni = run.Get<NotifyIcon>("ni");
            // Takes the opening control;1 first so that later waits see only new commands; the
            // tests below that do the same have the same reason.
            run.Next();
            // Each *cntrl message shows in the status box or the tray: load and init report
            // connected, close reports disconnected with a balloon, and ping appears in a balloon.
            run.Send("*cntrlload");
            Assert.True(DialerRun.Until(() => run.Status == "OkoAndroid: Telefon(připojeno)"));
            run.Send("*cntrlclose");
            Assert.True(DialerRun.Until(() => ni.Text == "OkoAndroid: Telefon(Nepřipojeno)"));
            Assert.Equal("Zařízení Telefon odpojeno", ni.BalloonTipText);
            run.Send("*cntrlinit");
            Assert.True(DialerRun.Until(() => ni.Text == "OkoAndroid: Telefon(připojeno)"));
            run.Send("*cntrlping");
            Assert.True(DialerRun.Until(() => ni.BalloonTipText == "Zpráva ze zařízení ping"));
        }
    }

    [Fact]
    public void TouchRunsGestureScriptsOrGoesToWinMonitor()
    {
        using (DialerRun run = new DialerRun())
        {
            foreach (string g in new[] { "up", "down", "left", "right", "tap" })
            {
                run.Send("*touch" + g);
                // Each gesture runs g_GESTURE.vbs from the working folder, with the gesture as its
                // argument.
                Assert.True(DialerRun.Until(() => run.Log.Contains("g_" + g + ".vbs " + g)), g);
            }
            // With WinMonitor control switched on, a gesture goes to the WinMonitor stub instead
            // of to a script.
            run.Click("ovládáníWinMonitoruToolStripMenuItem");
            run.Send("*touchleft");
            Assert.True(DialerRun.Until(() => run.Out.ToString().Contains("WinMonitor: left")));
            // Five logged lines each end in '\n', so Split gives six parts, and 6 - 1 = 5 shows
            // that the left touch after the menu click ran no script.
            Assert.Equal(5, run.Log.Split('\n').Length - 1);
        }
    }

    [Fact]
    public void SmsListGoesToTheDataChannelWithEmojiNamed()
    {
        using (DialerRun run = new DialerRun())
        {
            string answer = Path.Combine(run.Data, "phonedir", "answer.txt");
            // Longer than one read of the phone's message.
            string list = string.Concat(System.Linq.Enumerable.Repeat(";608123456:Ahoj, jak se máš?", 40));
            // 40 entries of 30 UTF-8 bytes each (á and š take two bytes) add 1200 bytes after the
            // emoji header.
            run.Send("*smlst Ahoj 😁 😐 😡" + list);
            Assert.True(DialerRun.Until(() => File.Exists(answer)));
            // The answer is "<smslist>" followed by the message as sent, with each emoji replaced
            // by its name in parentheses.
            Assert.Equal("<smslist> Ahoj (úsměv) (škleb) (emotikon)" + list, File.ReadAllText(answer));
            Assert.Contains("asistVoice: Přijato: sms list", run.Out.ToString());
        }
    }

    [Fact]
    public void TextRunsItsActionAndTheScriptsAnswerGoesBack()
    {
        using (DialerRun run = new DialerRun())
        {
            run.Next();
            // pocasi.vbs writes odpoved.vbs into ScriptRet, so Form1 asks the phone to listen
            // again with that script named, and the next spoken text goes to that script.
            run.Script(DialerRun.Bin + "pocasi.vbs", "echo odpoved.vbs > " + DialerRun.Bin + "ScriptRet");
            run.Send("*speakPočasí");
            Assert.Equal("listen;odpoved.vbs\r", run.Next());
            Assert.Contains("pocasi.vbs Počasí", run.Log);
            // zítra matches no action, so it goes to the script named by the last answer.
            run.Send("*speakzítra");
            Assert.True(DialerRun.Until(() => run.Log.Contains("odpoved.vbs zítra")));
            // default.vbs handles "nic" here, and its answer quit sends nothing to the phone.
            run.Script(DialerRun.Bin + "default.vbs", "echo quit > " + DialerRun.Bin + "ScriptRet");
            run.Send("*speaknic");
            Assert.True(DialerRun.Until(() => run.Log.Contains("default.vbs nic")));
            Assert.Equal("", run.Next(1500));
        }
    }

    [Fact]
    public void ClientRequestsGoToThePhone()
    {
        using (DialerRun run = new DialerRun())
        {
            run.Next();
            // Each request goes to the paired device as written, with \r added.
            run.Request("call;608123456");
            Assert.Equal("call;608123456\r", run.Next());
            Assert.Equal("Vytáčení 608123456", run.Get<NotifyIcon>("ni").BalloonTipText);
            run.Request("sms;608123456;Ahoj, jak se máš?");
            Assert.Equal("sms;608123456;Ahoj, jak se máš?\r", run.Next());
            run.Request("smslist;5");
            Assert.Equal("smslist;5\r", run.Next());
            // A call without a number sends nothing, but the request file is still consumed.
            run.Request("call");
            Assert.Equal("", run.Next(1000));
            Assert.False(File.Exists(Path.Combine(run.Data, "phonedir", "request.txt")));
            // device;NAME pairs another device, which then gets control;1 and the later commands.
            run.Request("device;Tablet");
            Assert.Equal("control;1\r", DialerRun.Next(run.Tablet));
            run.Request("call;112");
            Assert.Equal("call;112\r", DialerRun.Next(run.Tablet));
        }
    }

    [Fact]
    public void HotKeySendsListen()
    {
        using (DialerRun run = new DialerRun())
        using (Form loop = new Form())
        {
            run.Next();
            // Message filters run in a message loop such as a dialog's, not in DoEvents.
            DialerRun.After(300, () => run.Keys("shift+space"));
            DialerRun.After(600, () => run.Keys("space"));
            DialerRun.After(1500, loop.Close);
            // The dialog's modal loop runs the message filter and the After timers until the timer
            // closes it at 1500 ms.
            loop.ShowDialog();
            Assert.Equal("listen;\r", run.Next());
            Assert.Equal("", run.Next(500));
        }
    }

    [Fact]
    public void MenusHideShowSetStartupAndDeviceAndSaveOnExit()
    {
        const string startup = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run";
        using (DialerRun run = new DialerRun())
        {
            run.Next();
            Menu.MenuItemCollection tray = run.Get<NotifyIcon>("ni").ContextMenu.MenuItems;
            // Tray item 0 shows the form and item 1 exits.
            tray[0].PerformClick();
            Assert.True(run.Form.Visible);
            run.Click("hideFormToolStripMenuItem");
            Assert.False(run.Form.Visible);
            tray[0].PerformClick();
            // Alt+F4 hides the form rather than closing it, and the later steps still use the
            // form.
            run.Keys("alt+F4");
            Assert.True(DialerRun.Until(() => !run.Form.Visible));

            run.Click("onStartUpToolStripMenuItem");
            // The Run value DialerBt is the quoted executable path with '/' turned into '\'; a
            // second click removes the value.
            Assert.Equal("\"" + Application.ExecutablePath.Replace("/", "\\") + "\"", Registry.CurrentUser.OpenSubKey(startup).GetValue("DialerBt"));
            run.Click("onStartUpToolStripMenuItem");
            Assert.Null(Registry.CurrentUser.OpenSubKey(startup).GetValue("DialerBt"));

            run.Click("ovládáníWinMonitoruToolStripMenuItem");
            string preselected = "";
            // The device menu waits in its dialog, so the choice is made from a timer that ticks
            // inside the dialog's loop.
            DialerRun.After(300, () =>
            {
                FormSelectDevice dialog = (FormSelectDevice)Application.OpenForms["FormSelectDevice"];
                preselected = dialog.SelDevName;
                // Index 2 is Tablet, the third device line of bluetooth.ini.
                dialog.SelectDevice(2);
                dialog.Close();
            });
            run.Click("setDeviceToolStripMenuItem");
            Assert.Equal("Telefon", preselected);
            Assert.Equal("control;1\r", DialerRun.Next(run.Tablet));

            // Exit saves the device, the WinMonitor setting and the hot key. IniFile inserts each
            // new key after the section's last key, and File.WriteAllLines ends the lines with
            // Linux's "\n".
            tray[1].PerformClick();
            Assert.Equal("[Application]\ndevice=Tablet\nwmtouch=1\nHotKeyCode=32\nHotKeyShift=4\n",
                File.ReadAllText(Path.Combine(run.Data, "phonedir", "okoandroid.ini")));
        }
    }

    [Fact]
    public void HelpStartsWebtextWithThePage()
    {
        using (DialerRun run = new DialerRun())
        {
            Directory.CreateDirectory(run.Data + "/webtext");
            // webtext.exe here is a logging script placed under the Common Path folder.
            run.Script(run.Data + "/webtext/webtext.exe", "");
            run.Click("openHelpToolStripMenuItem");
            // The page path is joined with backslashes even on Linux.
            Assert.True(DialerRun.Until(() => run.Log.Contains("webtext.exe " + run.Data + "\\help\\asistent\\okoandroid.htm")));
        }
    }
}
