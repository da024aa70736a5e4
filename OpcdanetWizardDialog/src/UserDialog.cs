/*
 * Collects a wizard dialog's code-generation choices into public boolean fields that the caller
 * reads once the dialog closes. The CheckedChanged handlers only enable or disable the option
 * controls that depend on a parent check box or radio button; no field changes until Finish.
 * btnFinish_Click clears the fields that default to true, copies the control states into the
 * fields, then derives combined flags from them in a fixed order, and closes with DialogResult OK.
 * Cancel closes with DialogResult Cancel and leaves every field untouched.
 */
using System;
using System.Windows.Forms;
using EnvDTE;

namespace OpcdanetWizardDialog
{
    public partial class UserDialog : Form
    {
        // Client Selections
        public bool selBrowseOSrv = true;
        /// <summary>
        /// After Finish, at most one of the three server-version flags is true, chosen from the DA
        /// V2 and DA V3 check boxes.
        /// </summary>
        public bool selBrowseV23Srv = true;
        public bool selBrowseV2Srv = true;
        public bool selBrowseV3Srv = true;
        public bool selBrowseNetwork = false;
        public bool selBrowseItems = false;
        public bool selBrowseItemsTLV = true;
        public bool selBrowseItemsTV = false;
        public bool selBrowseItemsInMem = false;
        public bool selConnectLocal = false;
        public bool selConnectRemote = true;
        public bool selConnectUserPW = false;
        public bool selSimpleUseIO = true;
        public bool selV2QuickRW = false;
        public bool selOPCV3RW = false;
        /// <summary>
        /// Becomes true after Finish only when Simple Use with DataBind is chosen, and then it
        /// blocks the item-property flags.
        /// </summary>
        public bool selOPCEACC = true;
        public bool selGroupIOV2 = false;
        public bool selV2SyncRead = true;
        public bool selV2AsyncRead = false;
        public bool selV2DataChange = false;
        public bool selV2SyncWrite = true;
        public bool selV2AsyncWrite = false;
        public bool selGroupIOV3 = false;
        public bool selV3SyncRead = true;
        public bool selV3AsyncRead = false;
        public bool selV3DataChange = false;
        public bool selV3SyncWrite = true;
        public bool selV3AsyncWrite = false;
        public bool selIProperties = false;
        public bool selIPropertiesV2 = true;
        public bool selIPropertiesV3 = false;
        /// <summary>
        /// The fields from here to selGetIList are derived in btnFinish_Click from the selections
        /// above and are never read directly from a control.
        /// </summary>
        public bool selV3Async = false;
        public bool selV2Async = false;
        public bool selAsyncRead = false;
        public bool selAsyncWrite = false;
        public bool selDataChange = false;
        public bool selCallBacks = false;
        public bool selItemDefString = false;
        public bool selGroupIO = false;
        public bool selGetIList = false;
        public bool selItemsFromBrowseItems = true;
        public bool selItemsFromXML = false;

        public UserDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Disabled DA version boxes keep their Checked state, but Finish ignores them while Browse
        /// OPC Servers is cleared.
        /// </summary>
        private void ckbBrowseServers_CheckedChanged(object sender, EventArgs e)
        {
            
            if (ckbBrowseServers.Checked)
            {
                ckbBrowseDA2.Enabled = true;
                ckbBrowseDA3.Enabled = true;
            }
            else
            {
                ckbBrowseDA2.Enabled = false;
                ckbBrowseDA3.Enabled = false;
            }
        }

        private void ckbBrowseItems_CheckedChanged(object sender, EventArgs e)
        {
            if (ckbBrowseItems.Checked)
            {
                rbTree.Enabled = true;
                rbTreeList.Enabled = true;
                rbTreeNodes.Enabled = true;
            }
            else
            {
                rbTree.Enabled = false;
                rbTreeList.Enabled = false;
                rbTreeNodes.Enabled = false;
            }
        }

        /// <summary>
        /// CheckedChanged fires both for the radio button that becomes checked and for the one that
        /// loses its check. Because rbSimpleUse, rbGroupV2 and rbGroupV3 share groupBox1, picking a
        /// Group IO option also runs this handler, which disables the Simple Use options.
        /// </summary>
        private void rbSimpleUse_CheckedChanged(object sender, EventArgs e)
        {
            if (rbSimpleUse.Checked)
            {
                rbSUV2.Enabled = true;
                rbSUV3.Enabled = true;
                rbSUDB.Enabled = true;
            }
            else
            {
                rbSUV2.Enabled = false;
                rbSUV3.Enabled = false;
                rbSUDB.Enabled = false;
            }
        }

        private void rbGroupV2_CheckedChanged(object sender, EventArgs e)
        {
            if (rbGroupV2.Checked)
            {
                ckbG2SyncRead.Enabled = true;
                ckbG2AsyncRead.Enabled = true;
                ckbG2SyncWrite.Enabled = true;
                ckbG2AsyncWrite.Enabled = true;
                ckbG2DCHnd.Enabled = true;
            }
            else
            {
                ckbG2SyncRead.Enabled = false;
                ckbG2AsyncRead.Enabled = false;
                ckbG2SyncWrite.Enabled = false;
                ckbG2AsyncWrite.Enabled = false;
                ckbG2DCHnd.Enabled = false;
            }
        }

        private void rbGroupV3_CheckedChanged(object sender, EventArgs e)
        {
            if (rbGroupV3.Checked)
            {
                ckbG3SyncRead.Enabled = true;
                ckbG3AsyncRead.Enabled = true;
                ckbG3SyncWrite.Enabled = true;
                ckbG3AsyncWrite.Enabled = true;
                ckbG3DCHnd.Enabled = true;
            }
            else
            {
                ckbG3SyncRead.Enabled = false;
                ckbG3AsyncRead.Enabled = false;
                ckbG3SyncWrite.Enabled = false;
                ckbG3AsyncWrite.Enabled = false;
                ckbG3DCHnd.Enabled = false;
            }
        }

        private void ckbProperties_CheckedChanged(object sender, EventArgs e)
        {
            if (ckbProperties.Checked)
            {
                rbPropertiesV2.Enabled = true;
                rbPropertiesV3.Enabled = true;
            }
            else
            {
                rbPropertiesV2.Enabled = false;
                rbPropertiesV3.Enabled = false;
            }
        }

        private void btnFinish_Click(object sender, EventArgs e)
        {
             // initialize settings
            selBrowseOSrv = false;
            // Only the fields that default to true are cleared here. The others are only ever set
            // to true below, so they depend on still holding their false defaults when Finish
            // runs.
            selBrowseV23Srv = false;
            selBrowseV2Srv = false;
            selBrowseV3Srv = false;
            selBrowseItemsTLV = false;
            selConnectRemote = false;
            selSimpleUseIO = false;
            selOPCEACC = false;
            selV2SyncRead = false;
            selV2SyncWrite = false;
            selV3SyncRead = false;
            selV3SyncWrite = false;
            selIPropertiesV2 = false;
            selItemsFromBrowseItems = false;

            // general settings
            selBrowseNetwork = ckbBrowseNetwork.Checked;
            selItemsFromBrowseItems = rbFromBrowse.Checked;
            selItemsFromXML = rbFromXML.Checked;

            // server selection
            if (ckbBrowseServers.Checked == true)
            {
                selBrowseOSrv = true;
                // Example: DA2 checked and DA3 cleared sets only selBrowseV2Srv. With both
                // cleared, all three version flags stay false while selBrowseOSrv stays true.
                if (ckbBrowseDA2.Checked)
                {
                    if (ckbBrowseDA3.Checked)
                    {
                        selBrowseV23Srv = true;
                    }
                    else
                    {
                        selBrowseV2Srv = true;
                    }
                }
                else
                {
                    selBrowseV3Srv = ckbBrowseDA3.Checked;
                }
            }

            // browser selection
            if (ckbBrowseItems.Checked == true)
            {
                // When Browse Items is cleared, no view flag is true: selBrowseItemsTLV was
                // cleared above, and selBrowseItemsTV and selBrowseItemsInMem keep their false
                // defaults.
                selBrowseItems = true;
                selBrowseItemsTLV = rbTreeList.Checked;
                selBrowseItemsTV = rbTree.Checked;
                // rbTreeNodes is the third radio button of the panel, so only one view is chosen.
                selBrowseItemsInMem = rbTreeNodes.Checked;
            }

            // connection modes
            selConnectLocal = rbLocal.Checked;
            // These radio buttons share panel2, so only one of the three connection flags ends up
            // true.
            selConnectRemote = rbRemote.Checked;
            selConnectUserPW = rbUserPW.Checked;

            // item access modes
            if (rbSimpleUse.Checked)
            {
                // Only one of the three access blocks can run, because their radio buttons are
                // mutually exclusive inside groupBox1.
                selSimpleUseIO = true;
                selV2QuickRW = rbSUV2.Checked;
                selOPCV3RW = rbSUV3.Checked;
                selOPCEACC = rbSUDB.Checked;
            }

            if (rbGroupV2.Checked)
            {
                selGroupIOV2 = true;
                selV2SyncRead = ckbG2SyncRead.Checked;
                selV2AsyncRead = ckbG2AsyncRead.Checked;
                selV2DataChange = ckbG2DCHnd.Checked;
                selV2SyncWrite = ckbG2SyncWrite.Checked;
                selV2AsyncWrite = ckbG2AsyncWrite.Checked;
            }
            
            if (rbGroupV3.Checked)
            {
                selGroupIOV3 = true;
                selV3SyncRead = ckbG3SyncRead.Checked;
                selV3AsyncRead = ckbG3AsyncRead.Checked;
                selV3DataChange = ckbG3DCHnd.Checked;
                selV3SyncWrite = ckbG3SyncWrite.Checked;
                selV3AsyncWrite = ckbG3AsyncWrite.Checked;
            }

            // selOPCEACC is true only for Simple Use with DataBind, so that choice skips
            // properties. For example, DataBind plus Item Properties checked leaves selIProperties
            // false and leaves selIPropertiesV2 false from the reset.
            if (ckbProperties.Checked && (!selOPCEACC))
            {
                selIProperties = true;
                selIPropertiesV2 = rbPropertiesV2.Checked;
                selIPropertiesV3 = rbPropertiesV3.Checked;
            }

            // These derivations have to come after the access blocks, and selCallBacks has to come
            // after the async and data-change flags it reads. Example: V2 Group IO with Async Read
            // checked sets selV2Async, selAsyncRead and selCallBacks.
            if (selV3AsyncRead || selV3AsyncWrite) selV3Async = true; 
            if (selV2AsyncRead || selV2AsyncWrite) selV2Async = true; 
            if (selV3AsyncRead || selV2AsyncRead) selAsyncRead = true;
            if (selV3AsyncWrite || selV2AsyncWrite) selAsyncWrite = true;
            if (selV3DataChange || selV2DataChange) selDataChange = true;
            if ((selAsyncRead || selAsyncWrite) || selDataChange) selCallBacks = true;
            // selItemDefString is never set when V2 Group IO is chosen. Otherwise Simple Use, item
            // properties or V3 Group IO turns it on.
            if (!selGroupIOV2)
            {
                if ((selSimpleUseIO || selIProperties) || selGroupIOV3) selItemDefString = true;
            }
            if (selGroupIOV2 || selGroupIOV3) selGroupIO = true;
            // Reads selGroupIO, so it must stay below the line that computes it.
            if (((selSimpleUseIO || selIProperties) || selGroupIO)) selGetIList = true;

            // Setting DialogResult before Close lets a ShowDialog caller tell Finish apart from
            // Cancel.
            DialogResult = System.Windows.Forms.DialogResult.OK;
            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // None of the selection fields is changed, so they keep their initial values.
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
            Close();
        }
    }
}
