/*
 * Stores a measured thickness as a cell in the current group of measureData, after saving the
 * packet to a timestamp-named file. In edit mode the current cell is replaced; otherwise the new
 * cell goes right after it, and Cell then points at it.
 */
using System;
using System.Linq;
using EVROLIN.Utils;
using CoreLibrary;

namespace A1207Shared.Utils
{
    public class MeasureHelper
    {
        public static void SaveCell(ref MeasureData measureData, Packet packet, double thickness, bool isThicknessOk, string attachment)
        {
            // With no groups, a first group is created and selected.
            if (measureData.Items.Count <= 0)
            {
                measureData.Items.Add(new MeasureGroup());

                measureData.Group = measureData.Items.Count - 1;
            }

            var groupIndex = measureData.Group;
            // With a negative group index nothing is saved, not even the packet file.
            if (groupIndex < 0) return;

            var filename = DateTimeHelper.DatetimeToTimestamp(DateTime.Now) + "." + Const.PACKET_FILE_EXTENSION;
            // The cell keeps a null packet name when saving fails.
            if (!FileHelper.MakePacketAndSave(packet, filename))
            {
                filename = null;
            }

            var cell = new MeasureCell
            {
                Value = thickness,
                IsOk = isThicknessOk,
                Attachment = string.IsNullOrEmpty(attachment) ? null : attachment,
                Packet = filename
            };

            int index;
            if (Settings.GetBoolean(AppSettings.SET_CELL_EDIT_MODE, false) && measureData.Items[groupIndex].Cells.Count > 0)
            {
                index = measureData.Cell;
                measureData.Items[groupIndex].Cells[index].Clear();
                measureData.Items[groupIndex].Cells[index] = cell;
            }
            else
            {
                var currentCellIndex = measureData.Cell;
                var cellCount = measureData.Items[groupIndex].Cells.Count;
                // For example, with 3 cells and Cell 2 the new cell is appended at index 3; with
                // Cell 0 it is inserted at index 1.
                if (currentCellIndex >= (cellCount - 1))
                {
                    measureData.Items[groupIndex].Cells.Add(cell);

                    index = cellCount;
                }
                else
                {
                    index = currentCellIndex + 1;
                    measureData.Items[groupIndex].Cells.Insert(index, cell);
                }
            }

            measureData.Cell = index;
        }
    }
}
