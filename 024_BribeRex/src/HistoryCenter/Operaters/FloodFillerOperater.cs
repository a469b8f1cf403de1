/*
 * Undoes and redoes a flood fill on an image item by swapping image files. The file at
 * ImageSourcePath stays fixed: Redo copies the NewImagePath snapshot over it and Undo copies the
 * OldImagePath one. The item then reloads from that path, and the flood-fill mode is pointed at
 * the same file.
 */
using System.IO;
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter;

namespace BribeRex.HistoryCenter.Operaters
{
    public class FloodFillerOperater : OperaterBase
    {
        public override void Redo(OperaterParamBase record)
        {
            var param = record as FloodFillerOperaterParam;
            if (param != null)
            {
                param.Parse();

                ImageItem item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID) as ImageItem;
                // The copy must finish before SetSource so the item reads the restored pixels;
                // passing true lets it overwrite the existing file.
                File.Copy(param.NewImagePath, param.ImageSourcePath, true);
                item.SetSource(param.ImageSourcePath);
                ServiceRegistry.DesignerMode.FloodFiller_SetSource(param.ImageSourcePath);
            }
        }

        public override void Undo(OperaterParamBase record)
        {
            var param = record as FloodFillerOperaterParam;
            if (param != null)
            {
                param.Parse();

                ImageItem item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID) as ImageItem;
                // Same overwrite-then-reload order, this time from the old snapshot.
                File.Copy(param.OldImagePath, param.ImageSourcePath, true);
                item.SetSource(param.ImageSourcePath);
                ServiceRegistry.DesignerMode.FloodFiller_SetSource(param.ImageSourcePath);
            }
        }
    }
}
