/*
 * A dialog that lets the user build named sets of item values from the items of a DAGroup. On Load
 * it fills lvSets from Collection and lvGroupItems from daGrp.Items, so both must be assigned
 * before the form is shown. Each list row keeps its backing object in Tag, and the click handlers
 * change that object directly: adding or removing a set edits Collection, and adding or removing
 * an item value edits the DAItemSet selected in lvSets. lastSelectedSet remembers which set row is
 * drawn in blue so the colour can be reset. OK and Cancel only set DialogResult and close; neither
 * one reverts the changes already made.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace OPCDA.NET.Controls
{
   /// <summary>
   /// Represents a Windows dialog box that is used to edit ItemSet collections 
   /// (collection objects that contain OPCItemSet objects).
   /// </summary>
   internal class ItemSetCollectionEditorForm : System.Windows.Forms.Form
   {

      /// <summary>
      /// Signature shared by the four events below, where instance is the object that was created,
      /// destroyed, added or removed.
      /// </summary>
      internal delegate void InstanceEventHandler( object sender, object instance );

      #region Private Fields
      /// <summary>
      /// Load casts every entry to DAItemSet, so any other type in this list throws
      /// InvalidCastException.
      /// </summary>
      internal ArrayList Collection;
      internal ComponentCollection FormComponents;

      private ListView lvItems;
      private Button btnOK, btnAdd;
      private ColumnHeader columnHeader1;
      private Button btnRemove;
      private Button btnCancel;
      private ListView lvSets;
      private System.Windows.Forms.ColumnHeader columnHeader2;
      private System.Windows.Forms.Label label1;
      private System.Windows.Forms.ListView lvGroupItems;
      private ColumnHeader columnHeader3;
      private Button btnRemoveSet;
      private Button btnAddSet;
      private Panel panel1;
      private Label label2;
      private Label label3;
      private Panel panel2;
      private Splitter splitter1;
      private Splitter splitter2;
      private Panel panel3;
      private Panel panel4;
      private Panel panel5;
      private Splitter splitter3;
      /// <summary>
      /// Required designer variable.
      /// </summary>
      private System.ComponentModel.IContainer components = null;
      #endregion
      /// <summary>
      /// Index in lvSets of the row painted blue, or -1 when no row is highlighted.
      /// </summary>
      int lastSelectedSet = -1;

      /// <summary>
      /// Load enumerates its Items without a null check, so it must be set before the form is
      /// shown.
      /// </summary>
      internal DAGroup daGrp;

      #region Ctor
      /// <summary>
      /// Initializes a new instance of the ItemSetCollectionEditorForm class.
      /// </summary>
      public ItemSetCollectionEditorForm()
      {
         InitializeComponent();
      }
      #endregion 

      #region Events
      /// <summary>
      /// Occurs when a new instance of a collection item type is created.
      /// </summary>
      internal event InstanceEventHandler InstanceCreated;

      /// <summary>
      /// Occurs when a collection item object is being destroyed.
      /// </summary>
      internal event InstanceEventHandler DestroyingInstance;

      /// <summary>
      /// Occurs when an item is removed from the collection.
      /// </summary>
      internal event InstanceEventHandler ItemRemoved;

      /// <summary>
      /// Occurs when an item is added to the collection.
      /// </summary>
      internal event InstanceEventHandler ItemAdded;
      #endregion
 
      #region Protected methods
      /// <summary>
      /// Gets the data type of the collection derived from a specified instance of that collection.
      /// </summary>
      /// <param name="coll">The collection whose data type is to be returned.</param>
      /// <returns>The data type of the specified collection.</returns>
      protected virtual Type GetItemType(IList coll)
      {
         Type t = coll.GetType();
         // Looks up the public indexer that takes an Int32; for an ArrayList that indexer returns
         // object. A collection without one makes GetProperty return null, and reading
         // PropertyType then throws.
         return (t.GetProperty("Item", new Type[] { typeof(Int32) })).PropertyType;
      }

      /// <summary>
      /// Retrieves an array of types that can be created for the collection.
      /// </summary>
      /// <param name="coll">The collection for which to retrieve the types.</param>
      /// <returns>An array of valid data types.</returns>
      protected virtual Type[] CreateNewItemTypes(IList coll)
      {
         // Only one type is offered: the indexer's element type.
         Type[] retValue = { GetItemType(coll) };
         return retValue;
      }


      /// <summary>
      /// Creates an instance of a collection item type.
      /// </summary>
      /// <param name="itemType">System.Type of the item to be added to the collection.</param>
      protected virtual object CreateInstance(Type itemType)
      {
         // Passing true lets a non-public parameterless constructor be used.
         object instance = Activator.CreateInstance(itemType, true);
         OnInstanceCreated(instance);
         return instance;
      }

      /// <summary>
      /// Destroys an instance of a collection item type.
      /// </summary>
      /// <param name="instance">The instance of the type to destroy.</param>
      protected virtual void DestroyInstance(object instance)
      {
         // Handlers are notified before Dispose runs, so they still see a usable object.
         OnDestroyingInstance(instance);

         if (instance is IDisposable)
            ((IDisposable)instance).Dispose();

         instance = null;
      }


      /// <summary>
      /// Raises the DestroyingInstance event.
      /// </summary>
      /// <param name="instance">The instance of the type being destroyed.</param>
      protected virtual void OnDestroyingInstance(object instance)
      {
         // The null check skips raising the event when no handler is subscribed; the same pattern
         // is used in the three raisers below.
         if (DestroyingInstance != null)
            this.DestroyingInstance(this, instance);
      }

      /// <summary>
      /// Raises the InstanceCreated event.
      /// </summary>
      /// <param name="instance">The instance of the type that is created.</param>
      protected virtual void OnInstanceCreated(object instance)
      {
         if (InstanceCreated != null)
            this.InstanceCreated(this, instance);
      }

      /// <summary>
      /// Raises the ItemRemoved event.
      /// </summary>
      /// <param name="item">The instance of the type that is removed.</param>
      protected virtual void OnItemRemoved(object item)
      {
         if (ItemRemoved != null)
            this.ItemRemoved(this, item);
      }

      /// <summary>
      /// Raises the ItemAdded event.
      /// </summary>
      /// <param name="Item">The instance of the type that is added.</param>
      protected virtual void OnItemAdded(object Item)
      {
         if (ItemAdded != null)
            this.ItemAdded(this, Item);
      }      
      #endregion 
 
      #region Form Event Handlers
      private void ItemSetCollectionEditorForm_Load(object sender, EventArgs e)
      {
         if ( Collection.Count > 0 )
         {
            // Each set's Name becomes the row text, and the set itself is kept in Tag for later
            // handlers.
            foreach ( DAItemSet set in Collection )
            {
               ListViewItem lvi = new ListViewItem(set.Name);
               lvi.Tag = set;
               lvSets.Items.Add(lvi);
            }
         }
         // Each group item is listed by ItemName, and its DAOpcItem goes in Tag so addToSet can
         // copy its ItemName and Alias.
         foreach ( DAOpcItem item in daGrp.Items )
         {
            ListViewItem lvi = new ListViewItem(item.ItemName);
            lvi.Tag = item;
            lvGroupItems.Items.Add( lvi);
         }
      }
      #endregion

      private void ItemSetCollectionEditorForm_FormClosed(object sender, FormClosedEventArgs e)
      {
      }

      private void btnAddSet_Click(object sender, EventArgs e)
      {
         // Each new set gets the name "new", even if a set with that name already exists; the user
         // can rename it through label editing.
         DAItemSet itemSet = new DAItemSet();
         itemSet.Name = "new";
         Collection.Add(itemSet);
         ListViewItem lvi = new ListViewItem(itemSet.Name);
         lvi.Tag = itemSet;
         lvSets.Items.Add(lvi);
         // The old highlight is cleared before the index moves to the new last row; for example,
         // with three sets the index becomes 2.
         if (this.lastSelectedSet >= 0)
            lvSets.Items[lastSelectedSet].ForeColor = Color.Black;
         lastSelectedSet = lvSets.Items.Count - 1;
         lvSets.Items[this.lastSelectedSet].ForeColor = Color.Blue;
         // Selecting the row raises SelectedIndexChanged, which highlights it and fills lvItems
         // with the new set's items, an empty list.
         lvSets.Items[lastSelectedSet].Selected = true;
         lvSets.Select();
      }

      private void btnRemoveSet_Click(object sender, EventArgs e)
      {
         if (lvSets.SelectedItems.Count > 0)
         {
            ListViewItem lvi = lvSets.SelectedItems[0];
            // The highlighted row is the one removed, so its index and the values shown go too.
            lastSelectedSet = -1;
            // lastSelectedSet is cleared first because removing the selected row can raise
            // SelectedIndexChanged, and its else branch would otherwise index a row that no longer
            // exists.
            lvSets.Items.Remove(lvi);
            lvItems.Items.Clear();
            // The set is removed from Collection through the row's Tag, so the list and Collection
            // stay in step.
            Collection.Remove(lvi.Tag);
         }
      }

      private void btnAdd_Click(object sender, EventArgs e)
      {
         if (lvGroupItems.SelectedItems.Count > 0)
         {
            ListViewItem lvi = lvGroupItems.SelectedItems[0];
            addToSet(lvi);
         }
      }

      /// <summary>
      /// lvi is null when a double-click lands on empty space. Nothing happens either when no set
      /// is selected.
      /// </summary>
      private void addToSet(ListViewItem lvi)
      {
         if (lvi != null)
         {
            DAOpcItem item = (DAOpcItem)lvi.Tag;
            if (lvSets.SelectedItems.Count > 0)
            {
               DAItemSet set = (DAItemSet)lvSets.SelectedItems[0].Tag;
               // A new DAItemValue copies the item's ItemName and Alias; the group item itself is
               // not put into the set.
               DAItemValue iv = new DAItemValue();
               iv.ItemID = item.ItemName;
               iv.Alias = item.Alias;
               ListViewItem newlvi = new ListViewItem(iv.ItemID);
               newlvi.Tag = iv;
               try
               {
                  // The row is added to lvItems only after set.Add succeeds, so an item the set
                  // rejects never appears in the view; its error message is shown instead.
                  set.Add(iv);
                  this.lvItems.Items.Add( newlvi);
               }
               catch (Exception e)
               {
                  MessageBox.Show( e.Message, "Adding item to Set");
               }
            }
         }
      }

      private void lvGroupItems_MouseDoubleClick(object sender, MouseEventArgs e)
      {
         // GetItemAt returns null when no row is under the pointer; addToSet handles that case.
         ListViewItem lvi = lvGroupItems.GetItemAt(e.X, e.Y);
         addToSet(lvi);
      }

      private void btnRemove_Click(object sender, EventArgs e)
      {
         if (lvItems.SelectedItems.Count > 0)
         {
            ListViewItem lvi = lvItems.SelectedItems[0];
            DAItemValue iv = (DAItemValue)lvi.Tag;
            // lvItems shows the contents of the selected set, so the value is removed from that
            // set and then from the view.
            if (lvSets.SelectedItems.Count > 0)
            {
               ((DAItemSet)lvSets.SelectedItems[0].Tag).Remove(iv);
               lvItems.Items.Remove(lvi);
            }
         }
      }

      private void lvSets_SelectedIndexChanged(object sender, EventArgs e)
      {
         if (lvSets.SelectedItems.Count > 0)
         {
            ListViewItem lvi = lvSets.SelectedItems[0];
            if ( this.lastSelectedSet >= 0)
               lvSets.Items[lastSelectedSet].ForeColor = Color.Black;
            // MultiSelect is false on lvSets, so SelectedIndices[0] is the only selected row.
            lastSelectedSet = lvSets.SelectedIndices[0];
            lvSets.Items[lastSelectedSet].ForeColor = Color.Blue;
            DAItemSet itemSet = (DAItemSet)lvi.Tag;
            this.lvItems.Items.Clear();
            // The view is rebuilt from the set's own contents. Items.Add returns the new row, so
            // Tag is set on the same line.
            foreach (DAItemValue item in itemSet)
               lvItems.Items.Add(item.ItemID).Tag = item;
         }
         else
         {
            // The selection becomes empty, for example when a row is removed, so the old highlight
            // and the shown items are cleared.
            if ( this.lastSelectedSet >= 0)
            {
               lvSets.Items[lastSelectedSet].ForeColor = Color.Black;
               this.lastSelectedSet = -1;
            }
            lvItems.Items.Clear();
         }
      }

      private void lvSets_AfterLabelEdit(object sender, LabelEditEventArgs e)
      {
         // Label is null when the edit was cancelled or the text did not change, so the set's name
         // is kept.
         if (e.Label == null)
            return;
         DAItemSet set = (DAItemSet)lvSets.Items[e.Item].Tag;
         set.Name = e.Label;
      }

      private void btnOK_Click(object sender, EventArgs e)
      {
         // DialogResult is set before Close so that ShowDialog returns OK to the caller.
         this.DialogResult = DialogResult.OK;
         Close();
      }

      private void btnCancel_Click(object sender, EventArgs e)
      {
         this.DialogResult = DialogResult.Cancel;
         Close();
      }

      /// <summary> 
      /// Clean up any resources being used.
      /// </summary>
      protected override void Dispose( bool disposing )
      {
         // components is disposed only when disposing is true, that is, from an explicit Dispose
         // call and not from the finalizer.
         if( disposing && (components != null) )
         {
            components.Dispose();
         }
         base.Dispose( disposing );
      }

      #region Windows Form Designer generated code
      /// <summary>
      /// Required method for Designer support - do not modify 
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
         lvItems = new ListView();
         columnHeader1 = new ColumnHeader();
         btnOK = new Button();
         btnAdd = new Button();
         btnRemove = new Button();
         btnCancel = new Button();
         lvSets = new ListView();
         columnHeader2 = new ColumnHeader();
         label1 = new Label();
         lvGroupItems = new ListView();
         columnHeader3 = new ColumnHeader();
         btnRemoveSet = new Button();
         btnAddSet = new Button();
         panel1 = new Panel();
         label3 = new Label();
         label2 = new Label();
         panel2 = new Panel();
         splitter1 = new Splitter();
         splitter2 = new Splitter();
         panel3 = new Panel();
         panel4 = new Panel();
         panel5 = new Panel();
         splitter3 = new Splitter();
         panel1.SuspendLayout();
         panel2.SuspendLayout();
         panel3.SuspendLayout();
         panel4.SuspendLayout();
         panel5.SuspendLayout();
         SuspendLayout();
         // 
         // lvItems
         // 
         lvItems.AutoArrange = false;
         lvItems.Columns.AddRange(new ColumnHeader[] { columnHeader1 });
         lvItems.Dock = DockStyle.Bottom;
         lvItems.Location = new Point(288, 179);
         lvItems.MultiSelect = false;
         lvItems.Name = "lvItems";
         lvItems.Size = new Size(285, 200);
         lvItems.TabIndex = 0;
         lvItems.UseCompatibleStateImageBehavior = false;
         lvItems.View = View.List;
         // 
         // columnHeader1
         // 
         columnHeader1.Width = 285;
         // 
         // btnOK
         // 
         btnOK.Location = new Point(436, 21);
         btnOK.Name = "btnOK";
         btnOK.Size = new Size(94, 25);
         btnOK.TabIndex = 1;
         btnOK.Text = "OK";
         btnOK.UseVisualStyleBackColor = true;
         btnOK.Click += btnOK_Click;
         // 
         // btnAdd
         // 
         btnAdd.Location = new Point(171, 6);
         btnAdd.Name = "btnAdd";
         btnAdd.Size = new Size(111, 25);
         btnAdd.TabIndex = 2;
         btnAdd.Text = "Add to Set";
         btnAdd.UseVisualStyleBackColor = true;
         btnAdd.Click += btnAdd_Click;
         // 
         // btnRemove
         // 
         btnRemove.Location = new Point(294, 6);
         btnRemove.Name = "btnRemove";
         btnRemove.Size = new Size(112, 25);
         btnRemove.TabIndex = 6;
         btnRemove.Text = "Remove from Set";
         btnRemove.UseVisualStyleBackColor = true;
         btnRemove.Click += btnRemove_Click;
         // 
         // btnCancel
         // 
         btnCancel.Location = new Point(12, 21);
         btnCancel.Name = "btnCancel";
         btnCancel.Size = new Size(94, 25);
         btnCancel.TabIndex = 7;
         btnCancel.Text = "Cancel";
         btnCancel.UseVisualStyleBackColor = true;
         btnCancel.Click += btnCancel_Click;
         // 
         // lvSets
         // 
         lvSets.AutoArrange = false;
         lvSets.Columns.AddRange(new ColumnHeader[] { columnHeader2 });
         lvSets.Dock = DockStyle.Bottom;
         lvSets.LabelEdit = true;
         lvSets.Location = new Point(0, 0);
         lvSets.MultiSelect = false;
         lvSets.Name = "lvSets";
         lvSets.Size = new Size(186, 103);
         lvSets.TabIndex = 8;
         lvSets.UseCompatibleStateImageBehavior = false;
         lvSets.View = View.List;
         lvSets.AfterLabelEdit += lvSets_AfterLabelEdit;
         lvSets.SelectedIndexChanged += lvSets_SelectedIndexChanged;
         // 
         // columnHeader2
         // 
         columnHeader2.Width = 285;
         // 
         // label1
         // 
         label1.AutoSize = true;
         label1.Location = new Point(3, 9);
         label1.Name = "label1";
         label1.Size = new Size(62, 13);
         label1.TabIndex = 9;
         label1.Text = "Items in Set";
         // 
         // lvGroupItems
         // 
         lvGroupItems.AutoArrange = false;
         lvGroupItems.Columns.AddRange(new ColumnHeader[] { columnHeader3 });
         lvGroupItems.Dock = DockStyle.Left;
         lvGroupItems.Location = new Point(0, 41);
         lvGroupItems.MultiSelect = false;
         lvGroupItems.Name = "lvGroupItems";
         lvGroupItems.Size = new Size(282, 338);
         lvGroupItems.TabIndex = 11;
         lvGroupItems.UseCompatibleStateImageBehavior = false;
         lvGroupItems.View = View.List;
         lvGroupItems.MouseDoubleClick += lvGroupItems_MouseDoubleClick;
         // 
         // columnHeader3
         // 
         columnHeader3.Width = 285;
         // 
         // btnRemoveSet
         // 
         btnRemoveSet.Location = new Point(10, 46);
         btnRemoveSet.Name = "btnRemoveSet";
         btnRemoveSet.Size = new Size(77, 25);
         btnRemoveSet.TabIndex = 13;
         btnRemoveSet.Text = "Remove";
         btnRemoveSet.UseVisualStyleBackColor = true;
         btnRemoveSet.Click += btnRemoveSet_Click;
         // 
         // btnAddSet
         // 
         btnAddSet.Location = new Point(10, 8);
         btnAddSet.Name = "btnAddSet";
         btnAddSet.Size = new Size(77, 25);
         btnAddSet.TabIndex = 14;
         btnAddSet.Text = "Add Set";
         btnAddSet.UseVisualStyleBackColor = true;
         btnAddSet.Click += btnAddSet_Click;
         // 
         // panel1
         // 
         panel1.Controls.Add(label2);
         panel1.Controls.Add(label3);
         panel1.Dock = DockStyle.Top;
         panel1.Location = new Point(0, 0);
         panel1.Name = "panel1";
         panel1.Size = new Size(573, 41);
         panel1.TabIndex = 15;
         // 
         // label3
         // 
         label3.AutoSize = true;
         label3.Location = new Point(12, 22);
         label3.Name = "label3";
         label3.Size = new Size(153, 13);
         label3.TabIndex = 13;
         label3.Text = "OPC Items defined in DAGroup";
         // 
         // label2
         // 
         label2.AutoSize = true;
         label2.Location = new Point(314, 22);
         label2.Name = "label2";
         label2.Size = new Size(98, 13);
         label2.TabIndex = 14;
         label2.Text = "Item Definition Sets";
         // 
         // panel2
         // 
         panel2.Controls.Add(btnRemove);
         panel2.Controls.Add(btnOK);
         panel2.Controls.Add(btnAdd);
         panel2.Controls.Add(btnCancel);
         panel2.Dock = DockStyle.Bottom;
         panel2.Location = new Point(0, 379);
         panel2.Name = "panel2";
         panel2.Size = new Size(573, 49);
         panel2.TabIndex = 16;
         // 
         // splitter1
         // 
         splitter1.Location = new Point(282, 41);
         splitter1.Name = "splitter1";
         splitter1.Size = new Size(6, 338);
         splitter1.TabIndex = 17;
         splitter1.TabStop = false;
         // 
         // splitter2
         // 
         splitter2.Dock = DockStyle.Top;
         splitter2.Location = new Point(288, 41);
         splitter2.Name = "splitter2";
         splitter2.Size = new Size(285, 4);
         splitter2.TabIndex = 18;
         splitter2.TabStop = false;
         // 
         // panel3
         // 
         panel3.Controls.Add(label1);
         panel3.Dock = DockStyle.Top;
         panel3.Location = new Point(288, 151);
         panel3.Name = "panel3";
         panel3.Size = new Size(285, 28);
         panel3.TabIndex = 19;
         // 
         // panel4
         // 
         panel4.Controls.Add(lvSets);
         panel4.Controls.Add(panel5);
         panel4.Dock = DockStyle.Top;
         panel4.Location = new Point(288, 45);
         panel4.Name = "panel4";
         panel4.Size = new Size(285, 103);
         panel4.TabIndex = 20;
         // 
         // panel5
         // 
         panel5.Controls.Add(btnAddSet);
         panel5.Controls.Add(btnRemoveSet);
         panel5.Dock = DockStyle.Right;
         panel5.Location = new Point(186, 0);
         panel5.Name = "panel5";
         panel5.Size = new Size(99, 103);
         panel5.TabIndex = 15;
         // 
         // splitter3
         // 
         splitter3.Dock = DockStyle.Top;
         splitter3.Location = new Point(288, 148);
         splitter3.Name = "splitter3";
         splitter3.Size = new Size(285, 3);
         splitter3.TabIndex = 21;
         splitter3.TabStop = false;
         // 
         // ItemSetCollectionEditorForm
         // 
         AutoScaleDimensions = new SizeF(6F, 13F);
         AutoScaleMode = AutoScaleMode.Font;
         ClientSize = new Size(573, 428);
         Controls.Add(lvItems);
         Controls.Add(panel3);
         Controls.Add(splitter3);
         Controls.Add(panel4);
         Controls.Add(splitter2);
         Controls.Add(splitter1);
         Controls.Add(lvGroupItems);
         Controls.Add(panel2);
         Controls.Add(panel1);
         Name = "ItemSetCollectionEditorForm";
         Text = "Define Sets of item definitions";
         Load += ItemSetCollectionEditorForm_Load;
         FormClosed += ItemSetCollectionEditorForm_FormClosed;
         panel1.ResumeLayout(false);
         panel1.PerformLayout();
         panel2.ResumeLayout(false);
         panel3.ResumeLayout(false);
         panel3.PerformLayout();
         panel4.ResumeLayout(false);
         panel5.ResumeLayout(false);
         ResumeLayout(false);
      }
      #endregion
   }
}
