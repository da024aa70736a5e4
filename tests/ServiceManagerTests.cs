/*
 * Tests the service manager's configuration and forms. Config objects are written to XML and read
 * back with XmlConfig. Mainfrm and NewServiceDlg are driven through their private fields and
 * methods by reflection, using Call and Field. TwoTags builds a Config with every section touched
 * and two transfers, the shared input of the round-trip and menu tests. The registry test writes
 * service keys under HKEY_LOCAL_MACHINE and deletes them in finally.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using ServiceManager;
using Xunit;

namespace Tests
{
    public class ServiceManagerTests
    {
        /// <summary>
        /// Runs a private instance method by name and returns its result. A missing name makes
        /// GetMethod return null, so the call throws.
        /// </summary>
        private static object Call(object target, string name, params object[] args)
        {
            return target.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, args);
        }

        private static object Field(object target, string name)
        {
            return target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
        }

        /// <summary>
        /// Only some range bounds are set, and each is checked after the round trip. The second
        /// transfer fills only its source and destination tags.
        /// </summary>
        private static Config TwoTags()
        {
            Config cfg = new Config();
            cfg.ServiceName = "Xfer";
            cfg.ServiceDisplayName = "Transfer service";
            cfg.ServiceDescription = "Copies tags";
            cfg.ServiceAutoStart = true;
            cfg.SourceOPCServer.ProgID = "Src.Server.1";
            cfg.SourceOPCServer.ServerName = "hostA";
            cfg.DestinationOPCServer.ProgID = "Dst.Server.1";
            cfg.DestinationOPCServer.ServerName = "hostB";
            cfg.QualityRanges.Bad.Min = 0;
            cfg.QualityRanges.Bad.Max = 63;
            cfg.QualityRanges.Bad.QualityTagText = "bad";
            cfg.QualityRanges.Uncertain.Min = 64;
            cfg.QualityRanges.Good.Max = 255;
            cfg.ExtStatusRanges.Good.QualityTagText = "ok";
            cfg.StatusText.REQStatusString = "REQ";
            cfg.StatusText.PPSREQString = "PPS";
            cfg.Tags = new[] {
                new Transfer { Type = XferType.T2b, SourceTag = "s1", ExtStatusSourceTag = "x1", DestinationTag = "d1", DestinationTagQuality = "q1", DestinationTagReqStat = "r1", DestinationTagPPSReq = "p1" },
                new Transfer { Type = XferType.T3a, SourceTag = "s2", DestinationTag = "d2" } };
            return cfg;
        }

        [Fact]
        public void ConfigRoundTripsEverySection()
        {
            string file = Path.Combine(Run.TempDir(), "cfg.xml");
            // Writes the file and loads it back; each assert below checks that one section
            // survived.
            XmlConfig.WriteXmlFile(file, TwoTags());
            Config back = XmlConfig.LoadXmlFile(file);
            Assert.Equal("Xfer", back.ServiceName);
            Assert.Equal("Transfer service", back.ServiceDisplayName);
            Assert.Equal("Copies tags", back.ServiceDescription);
            Assert.True(back.ServiceAutoStart);
            Assert.Equal("Src.Server.1/hostA", back.SourceOPCServer.ProgID + "/" + back.SourceOPCServer.ServerName);
            Assert.Equal("Dst.Server.1/hostB", back.DestinationOPCServer.ProgID + "/" + back.DestinationOPCServer.ServerName);
            Assert.Equal("0-63 bad", back.QualityRanges.Bad.Min + "-" + back.QualityRanges.Bad.Max + " " + back.QualityRanges.Bad.QualityTagText);
            Assert.Equal(64, back.QualityRanges.Uncertain.Min);
            Assert.Equal(255, back.QualityRanges.Good.Max);
            Assert.Equal("ok", back.ExtStatusRanges.Good.QualityTagText);
            Assert.Equal("REQ/PPS", back.StatusText.REQStatusString + "/" + back.StatusText.PPSREQString);
            Assert.Equal(2, back.Tags.Length);
            Transfer t = back.Tags[0];
            Assert.Equal(XferType.T2b, t.Type);
            Assert.Equal("s1 x1 d1 q1 r1 p1", string.Join(" ", t.SourceTag, t.ExtStatusSourceTag, t.DestinationTag, t.DestinationTagQuality, t.DestinationTagReqStat, t.DestinationTagPPSReq));
        }

        [Fact]
        public void MenuHandlersLoadAndSaveTheConfiguration()
        {
            string dir = Run.TempDir();
            string first = Path.Combine(dir, "first.xml");
            string second = Path.Combine(dir, "second.xml");
            XmlConfig.WriteXmlFile(first, TwoTags());
            using (Mainfrm form = new Mainfrm())
            {
                // LoadConfig fills CurrCfg from the file and TagDefs with the tags. The NotSame
                // check shows that TagDefs holds copies, not the objects in CurrCfg.Tags.
                Call(form, "LoadConfig", first);
                System.Collections.ArrayList tags = (System.Collections.ArrayList)Field(form, "TagDefs");
                Assert.Equal(2, tags.Count);
                Config loaded = (Config)Field(form, "CurrCfg");
                Assert.NotSame(loaded.Tags[0], tags[0]);
                ((Transfer)tags[1]).DestinationTag = "changed";
                // Saves the service settings with TagDefs as the tags to second.
                Call(form, "SaveConfig", second);
                // Save writes to the file last saved, without asking.
                tags.RemoveAt(0);
                // The handler is called with a null sender. It writes TagDefs, now down to one
                // tag, to second without a file dialog.
                Call(form, "menuSave_Click", null, EventArgs.Empty);
            }
            // second has the one remaining tag with its changed destination, while first still
            // holds both tags.
            Config back = XmlConfig.LoadXmlFile(second);
            Assert.Equal(1, back.Tags.Length);
            Assert.Equal("changed", back.Tags[0].DestinationTag);
            Assert.Equal("Xfer", back.ServiceName);
            Assert.Equal(2, XmlConfig.LoadXmlFile(first).Tags.Length);
        }

        [Fact]
        public void FileThatIsNoConfigurationShowsTheMessageAndKeepsCurrCfg()
        {
            string dir = Run.TempDir();
            string good = Path.Combine(dir, "good.xml");
            string bad = Path.Combine(dir, "bad.xml");
            XmlConfig.WriteXmlFile(good, TwoTags());
            // Plain text that is not XML makes the load fail.
            File.WriteAllText(bad, "this is not xml");
            using (Mainfrm form = new Mainfrm())
            {
                Call(form, "LoadConfig", good);
                object before = Field(form, "CurrCfg");
                string message = null;
                Timer timer = new Timer { Interval = 200 };
                // Polls for the error box and reads its caption and its controls' texts before
                // closing it, which lets LoadConfig return. Only a visible form other than the
                // main form is taken as the box.
                timer.Tick += (s, e) =>
                {
                    foreach (Form open in Application.OpenForms)
                    {
                        if (open != form && open.Visible)
                        {
                            timer.Stop();
                            message = open.Text;
                            foreach (Control c in open.Controls) message += "|" + c.Text;
                            open.Close();
                            return;
                        }
                    }
                };
                timer.Start();
                Call(form, "LoadConfig", bad);
                timer.Stop();
                Assert.Contains("Load XML Configuration File", message);
                // After a failed load, CurrCfg is the same object and TagDefs keeps the two tags
                // from the good file.
                Assert.Same(before, Field(form, "CurrCfg"));
                Assert.Equal(2, ((System.Collections.ArrayList)Field(form, "TagDefs")).Count);
            }
        }

        [Fact]
        public void NewServiceDialogTakesItsNamesFromTheServiceExe()
        {
            // The second argument ends up in the description box.
            using (NewServiceDlg dlg = new NewServiceDlg(null, "Disk watcher"))
            {
                // The name and display name come from ServiceExe's file name without its
                // extension: DiskAgent.exe gives DiskAgent.
                dlg.ServiceExe = "/opt/agents/DiskAgent.exe";
                dlg.Show();
                Assert.Equal("/opt/agents/DiskAgent.exe", ((TextBox)Field(dlg, "_tbServicePath")).Text);
                Assert.Equal("DiskAgent", ((TextBox)Field(dlg, "_tbServiceName")).Text);
                Assert.Equal("DiskAgent", ((TextBox)Field(dlg, "_tbServiceDisplayName")).Text);
                Assert.Equal("Disk watcher", ((TextBox)Field(dlg, "_tbServiceDescription")).Text);
                dlg.Close();
            }
        }

        [Fact]
        public void SelectedServiceShowsItsPathAndDescriptionFromTheActiveControlSet()
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey("System\\CurrentControlSet\\Services\\OpcToolsAgent"))
            {
                key.SetValue("ImagePath", "/opt/agents/OpcToolsAgent.exe");
                key.SetValue("Description", "Copies tags");
            }
            // ControlSet001 holds only a different path. The first assert, which expects the
            // CurrentControlSet values, shows that the form reads the active set.
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey("System\\ControlSet001\\Services\\OpcToolsAgent"))
                key.SetValue("ImagePath", "/old/OpcToolsAgent.exe");
            try
            {
                using (Mainfrm form = new Mainfrm())
                {
                    ListView list = (ListView)Field(form, "ServiceList");
                    TextBox dir = (TextBox)Field(form, "tbSelServiceDir");
                    TextBox description = (TextBox)Field(form, "tbSelSrvDescr");
                    // With its window made, the list raises SelectedIndexChanged as a click would.
                    Assert.NotEqual(IntPtr.Zero, list.Handle);
                    list.Items.Add("OpcToolsAgent");
                    list.Items.Add("OpcToolsMissing");
                    list.Items[0].Selected = true;
                    // The path box and the description box show the two values written to the
                    // active set.
                    Assert.Equal("/opt/agents/OpcToolsAgent.exe|Copies tags", dir.Text + "|" + description.Text);
                    // A service with no key in the active set shows empty boxes.
                    list.Items[1].Selected = true;
                    Assert.Equal("|", dir.Text + "|" + description.Text);
                }
            }
            finally
            {
                // Both keys are deleted even when an assert fails, so later runs start without
                // them.
                Registry.LocalMachine.DeleteSubKeyTree("System\\CurrentControlSet\\Services\\OpcToolsAgent");
                Registry.LocalMachine.DeleteSubKeyTree("System\\ControlSet001\\Services\\OpcToolsAgent");
            }
        }

        [Fact]
        public void Win32ErrorTextIsTheSystemMessage()
        {
            // The system text for code 5 must contain denied, in any letter case.
            Assert.Contains("denied", Win32Errors.GetText(5), StringComparison.OrdinalIgnoreCase);
        }
    }
}
