using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;

namespace OPCDA.NET.Controls
{
   /// <summary>
   /// The editor that a designer's property grid calls for DAGroup.ItemSets: it opens the item
   /// set dialog on the edited collection.
   /// </summary>
   public class ItemSetCollectionEditor : UITypeEditor
   {
      public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
      {
         return UITypeEditorEditStyle.Modal;
      }

      public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
      {
         IWindowsFormsEditorService edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
         ItemSetCollectionEditorForm form = new ItemSetCollectionEditorForm();
         form.Collection = (ArrayList)value;
         form.daGrp = (DAGroup)context.Instance;
         edSvc.ShowDialog(form);
         return value;
      }
   }
}
