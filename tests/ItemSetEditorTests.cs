/*
 * Runs the item set dialog through ItemSetCollectionEditor.EditValue with a Context object.
 * Context is at once the type descriptor context, the service provider and the editor service, so
 * the editor's modal ShowDialog call lands in Context.ShowDialog. That method runs the test's
 * callback from the dialog's Shown event, closes the form, and rethrows any failure once
 * ShowDialog returns. Inside the callback, the tests reach the form's private list views, buttons,
 * fields and handlers by reflection (Field and Call), click and select as a user would, and then
 * check the DAGroup.ItemSets collection that the editor changed. Group builds the shared start:
 * two group items and one set named first.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using OPCDA.NET;
using OPCDA.NET.Controls;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Drives the item set dialog that ItemSetCollectionEditor opens, while it is shown.
    /// </summary>
    public class ItemSetEditorTests
    {
        /// <summary>
        /// GetService hands back this object only when IWindowsFormsEditorService is asked for, and
        /// null otherwise. The dropdown and change-notification members do nothing.
        /// </summary>
        private class Context : ITypeDescriptorContext, IServiceProvider, IWindowsFormsEditorService
        {
            public object Instance { get; set; }
            /// <summary>
            /// Receives the dialog form while it is on screen; it is run once per ShowDialog.
            /// </summary>
            public Action<Form> WhileShown;
            public IContainer Container { get { return null; } }
            public PropertyDescriptor PropertyDescriptor { get { return null; } }
            public void OnComponentChanged() { }
            /// <summary>
            /// Returning true tells the caller that the change may go ahead.
            /// </summary>
            public bool OnComponentChanging() { return true; }
            public object GetService(Type serviceType) { return serviceType == typeof(IWindowsFormsEditorService) ? this : null; }
            public void CloseDropDown() { }
            public void DropDownControl(Control control) { }
            /// <summary>
            /// Shown fires after the form and its controls have their windows, so the callback can
            /// select rows and click buttons. The finally closes the dialog even when the callback
            /// throws, which ends the modal loop. A caught exception is kept and rethrown after
            /// ShowDialog returns, as the inner exception of the one thrown here.
            /// </summary>
            public DialogResult ShowDialog(Form dialog)
            {
                Exception failure = null;
                dialog.Shown += (s, e) => { try { WhileShown(dialog); } catch (Exception ex) { failure = ex; } finally { dialog.Close(); } };
                // The callback closes the dialog with Close rather than through a button, and the
                // tests still find their edits in group.ItemSets afterwards.
                DialogResult result = dialog.ShowDialog();
                if (failure != null) throw new Exception("while shown", failure);
                return result;
            }
        }

        /// <summary>
        /// Reads a private instance field of the form's runtime type by name. A wrong name makes
        /// GetField return null, so GetValue throws NullReferenceException; a wrong T throws
        /// InvalidCastException.
        /// </summary>
        private static T Field<T>(Form form, string name)
        {
            return (T)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        /// <summary>
        /// Invokes a private instance method by name. An exception inside it arrives wrapped in
        /// TargetInvocationException.
        /// </summary>
        private static void Call(Form form, string name, params object[] args)
        {
            form.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, args);
        }

        /// <summary>
        /// Item order matters to the tests: lvGroupItems row 0 is A.Level and row 1 is A.Temp.
        /// </summary>
        private static DAGroup Group()
        {
            DAGroup group = new DAGroup();
            group.Items.Add(new DAOpcItem { ItemName = "A.Level", Alias = "level" });
            group.Items.Add(new DAOpcItem { ItemName = "A.Temp", Alias = "temp" });
            DAItemSet set = new DAItemSet();
            set.Name = "first";
            group.ItemSets.Add(set);
            return group;
        }

        /// <summary>
        /// Checks first that the editor asks for a modal dialog. Then it passes the context as both
        /// context and provider, together with the collection to edit.
        /// </summary>
        private static object Edit(DAGroup group, Action<Form> whileShown)
        {
            Context context = new Context { Instance = group, WhileShown = whileShown };
            ItemSetCollectionEditor editor = new ItemSetCollectionEditor();
            Assert.Equal(System.Drawing.Design.UITypeEditorEditStyle.Modal, editor.GetEditStyle(context));
            return editor.EditValue(context, context, group.ItemSets);
        }

        [Fact]
        public void EditorAddsFillsEmptiesAndRenamesSets()
        {
            DAGroup group = Group();
            object result = Edit(group, form =>
            {
                ListView groupItems = Field<ListView>(form, "lvGroupItems");
                ListView items = Field<ListView>(form, "lvItems");
                Assert.Equal(2, groupItems.Items.Count);
                // The new set becomes the current one, so the two adds below go into it rather
                // than into first.
                Field<Button>(form, "btnAddSet").PerformClick();
                // A.Temp is added first and A.Level second, so lvItems row 0 is A.Temp.
                groupItems.Items[1].Selected = true;
                Field<Button>(form, "btnAdd").PerformClick();
                groupItems.Items[0].Selected = true;
                Field<Button>(form, "btnAdd").PerformClick();
                Assert.Equal(2, items.Items.Count);
                items.Items[0].Selected = true;
                // Removing row 0 takes A.Temp out again and leaves only A.Level.
                Field<Button>(form, "btnRemove").PerformClick();
                Assert.Equal(1, items.Items.Count);
                // Calls the rename handler directly, as if the user had finished editing the label
                // of set 0, which is first.
                Call(form, "lvSets_AfterLabelEdit", null, new LabelEditEventArgs(0, "renamed"));
            });
            // EditValue gives back the very collection it was passed.
            Assert.Same(group.ItemSets, result);
            Assert.Equal(2, group.ItemSets.Count);
            DAItemSet first = (DAItemSet)group.ItemSets[0];
            DAItemSet added = (DAItemSet)group.ItemSets[1];
            Assert.Equal("renamed", first.Name);
            // A set made by btnAddSet is named new.
            Assert.Equal("new", added.Name);
            ArrayList values = new ArrayList();
            // Enumerating a DAItemSet yields its DAItemValue entries. The alias level comes from
            // the group item that the value was taken from.
            foreach (DAItemValue v in added) values.Add(v.ItemID + "/" + v.Alias);
            Assert.Equal(new object[] { "A.Level/level" }, values.ToArray());
        }

        [Fact]
        public void DuplicateItemIdIsRejectedAndListStaysUnchanged()
        {
            DAItemSet set = new DAItemSet();
            set.Add(new DAItemValue { ItemID = "A.Level" });
            // Add rejects a second value with an ItemID that is already present, even when the
            // alias differs, and names the ID in the message.
            ArgumentException ex = Assert.Throws<ArgumentException>(() => set.Add(new DAItemValue { ItemID = "A.Level", Alias = "other" }));
            Assert.Contains("A.Level", ex.Message);

            DAGroup group = Group();
            ((DAItemSet)group.ItemSets[0]).Add(new DAItemValue { ItemID = "A.Level" });
            // The first set already holds A.Level before the dialog opens.
            Edit(group, form =>
            {
                ListView sets = Field<ListView>(form, "lvSets");
                ListView items = Field<ListView>(form, "lvItems");
                // Selecting the set fills lvItems with its one value.
                sets.Items[0].Selected = true;
                Assert.Equal(1, items.Items.Count);
                // The message box that addToSet shows is closed as soon as it opens.
                Timer timer = new Timer { Interval = 200 };
                // Ticks run on the UI thread inside the message box's modal loop. Any open form
                // other than the dialog is taken as the box, and closing it lets addToSet return.
                timer.Tick += (s, e) =>
                {
                    foreach (Form open in Application.OpenForms)
                        if (open != form) { timer.Stop(); open.Close(); return; }
                };
                timer.Start();
                // Adds A.Level, which the current set already holds. addToSet shows a message
                // instead of adding, and lvItems keeps one row.
                Call(form, "addToSet", Field<ListView>(form, "lvGroupItems").Items[0]);
                // Stopped here as well, in case no box opened, so the timer does not keep firing
                // after this step.
                timer.Stop();
                Assert.Equal(1, items.Items.Count);
            });
            // Counting by enumeration shows that the set itself, not only lvItems, still holds one
            // value.
            int count = 0;
            foreach (DAItemValue v in (DAItemSet)group.ItemSets[0]) count++;
            Assert.Equal(1, count);
        }

        [Fact]
        public void RemovingASetAndTheHighlightFollowTheSelection()
        {
            DAGroup group = Group();
            DAItemSet first = (DAItemSet)group.ItemSets[0];
            Edit(group, form =>
            {
                ListView sets = Field<ListView>(form, "lvSets");
                Field<Button>(form, "btnAddSet").PerformClick();
                // lastSelectedSet holds the index of the highlighted set, and that set is drawn
                // blue. The set just added, at index 1, takes the highlight.
                Assert.Equal(1, Field<int>(form, "lastSelectedSet"));
                Assert.Equal(System.Drawing.Color.Blue, sets.Items[1].ForeColor);
                // Selecting set 0 moves the highlight: set 1 turns black and set 0 turns blue.
                sets.Items[0].Selected = true;
                Assert.Equal(0, Field<int>(form, "lastSelectedSet"));
                Assert.Equal(System.Drawing.Color.Black, sets.Items[1].ForeColor);
                Assert.Equal(System.Drawing.Color.Blue, sets.Items[0].ForeColor);
                // With nothing selected, lastSelectedSet is -1 and set 0 is no longer blue.
                sets.SelectedItems.Clear();
                Assert.Equal(-1, Field<int>(form, "lastSelectedSet"));
                Assert.Equal(System.Drawing.Color.Black, sets.Items[0].ForeColor);
                sets.Items[0].Selected = true;
                // Removes first. The set that was at index 1 moves to index 0.
                Field<Button>(form, "btnRemoveSet").PerformClick();
                // The highlighted last set, holding a value, is removed; its value goes from
                // lvItems and a set added next is highlighted.
                Field<Button>(form, "btnAddSet").PerformClick();
                Field<ListView>(form, "lvGroupItems").Items[0].Selected = true;
                Field<Button>(form, "btnAdd").PerformClick();
                Field<Button>(form, "btnRemoveSet").PerformClick();
                Assert.Equal(0, Field<ListView>(form, "lvItems").Items.Count);
                Field<Button>(form, "btnAddSet").PerformClick();
                // After a removal, the next added set is still highlighted.
                Assert.Equal(System.Drawing.Color.Blue, sets.Items[1].ForeColor);
            });
            // Traced: first plus new, minus first, plus a set that is then removed with its value,
            // plus one more set. That leaves two sets, and neither of them is first.
            Assert.Equal(2, group.ItemSets.Count);
            Assert.NotSame(first, group.ItemSets[0]);
        }
    }
}
