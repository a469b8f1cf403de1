/*
 * Fields stored for one tile in CustomStartupData; IsApp defaults to true, and ItemIndex records
 * the tile count when the entry was added.
 */
namespace TalmeRen.CustomStartupItems.XmlConfigData
{
    public class CustomStartupItemData
    {
        public int ItemIndex { get; set; }
        public string ItemPath { get; set; }
        public string ItemName { get; set; }
        public bool IsFixed { get; set; }
        public bool IsApp { get; set; } = true;
    }
}
