using System;
using System.Windows.Forms;
using OPCDA.NET;

namespace Examples
{
    /// <summary>
    /// A property grid on a DAGroup: the "..." button of its ItemSets row opens the item set
    /// editor. When the window closes, each set is printed with its item IDs.
    /// </summary>
    internal static class ItemSetsExample
    {
        public static void Run()
        {
            DAGroup group = new DAGroup();
            group.Items.Add(new DAOpcItem { ItemName = "Tank1.Level", Alias = "level" });
            group.Items.Add(new DAOpcItem { ItemName = "Tank1.Temperature", Alias = "temp" });
            group.Items.Add(new DAOpcItem { ItemName = "Pump1.Running", Alias = "pump" });
            DAItemSet set = new DAItemSet();
            set.Name = "Tank";
            set.Add(new DAItemValue { ItemID = "Tank1.Level", Alias = "level" });
            group.ItemSets.Add(set);

            Form form = new Form();
            form.Text = "DAGroup";
            form.ClientSize = new System.Drawing.Size(400, 300);
            PropertyGrid grid = new PropertyGrid();
            grid.Dock = DockStyle.Fill;
            grid.SelectedObject = group;
            form.Controls.Add(grid);
            Application.Run(form);

            foreach (DAItemSet s in group.ItemSets)
            {
                Console.Write(s.Name + ":");
                foreach (DAItemValue v in s)
                {
                    Console.Write(" " + v.ItemID);
                }
                Console.WriteLine();
            }
        }
    }
}
