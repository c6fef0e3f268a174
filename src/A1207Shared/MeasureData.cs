/*
 * Measurement grid: MeasureData holds groups, each group holds cells, and a cell can name an image
 * file and a packet file. Group and Cell are a current selection that is not saved, and their
 * getters return an index that exists, or -1. Serialize writes only the list of groups as a JSON
 * array. Deserialize therefore rebuilds the wrapper with the selection at its initial -1, which
 * reads back as the first group and cell.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using A1207Shared.Utils;
using EVROLIN.Utils;

namespace A1207Shared
{

    [DataContract]
    public class MeasureGroup
    {
        [DataMember]
        public IList<MeasureCell> Cells = new List<MeasureCell>();

        /// <summary>
        /// Deletes the files each cell refers to; cell values and file names are left as they are.
        /// </summary>
        public void Clear()
        {
            foreach (var cell in Cells)
            {
                cell.Clear();
            }
        }
    }

    [DataContract]
    public class MeasureCell
    {
        [DataMember]
        public double Value;

        [DataMember]
        public bool IsOk;

        [DataMember]
        public string Attachment;

        [DataMember]
        public string Packet;

        /// <summary>
        /// Attachment names resolve under the images folder and Packet names under the packets
        /// folder.
        /// </summary>
        public void Clear()
        {
            if (!string.IsNullOrEmpty(Attachment))
            {
                var path = FileHelper.GetImagePath(Attachment);
                File.Delete(path);
            }
            if (!string.IsNullOrEmpty(Packet))
            {
                var path = FileHelper.GetPacketPath(Packet);
                File.Delete(path); 
            }
        }

    }

    [DataContract]
    public class MeasureData
    {
        [DataMember]
        public IList<MeasureGroup> Items = new List<MeasureGroup>();

        /// <summary>
        /// Номер текущей группы
        /// </summary>
        public int Group
        {
            // A stale index is not an error: with _group = 7 and three groups, this returns 0, and
            // with no groups it returns -1.
            get
            {
                if (_group >= 0 && _group < Items.Count)
                {
                    return _group;
                }
                if (Items.Count > 0)
                {
                    return 0;
                }
                return -1;
            }
            set
            {
                // Only the upper bound is checked. A negative value is stored as is, and the
                // getter later maps it to 0 or -1.
                if (value >= Items.Count)
                {
                    value = Items.Count > 0 ? 0 : -1;
                }
                if (value >= 0 && Cell >= Items[value].Cells.Count)
                {
                    Cell = Items[value].Cells.Count > 0 ? 0 : -1;
                }
                _group = value;
            }
        } 

        /// <summary>
        /// Номер текущей ячейки в группе
        /// </summary>
        public int Cell
        {
            get
            {
                var group = Group;
                // The group index comes through Group, so an invalid group index never reaches
                // Items before _cell is checked against that group's cell count.
                if (_cell >= 0 && group >= 0 && _cell < Items[group].Cells.Count)
                {
                    return _cell;
                }
                if (group >= 0 && Items[group].Cells.Count > 0)
                {
                    return 0;
                }
                return -1;
            }
            set
            {
                var group = Group;
                if (group >= 0 && value >= Items[group].Cells.Count)
                {
                    value = Items[group].Cells.Count > 0 ? 0 : -1;
                }
                _cell = value;
            }
        }

        public static string Serialize(MeasureData data, bool pretty = false)
        {
            return JsonSerializer.Serialize(data.Items, pretty);
        }

        public static MeasureData Deserialize(string data)
        {
            var items = JsonSerializer.Deserialize<List<MeasureGroup>>(data);
            return new MeasureData
            {
                Items = items,
            };
        } 

        private int _cell = -1;

        private int _group = -1;
    }
}
