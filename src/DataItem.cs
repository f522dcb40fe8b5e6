namespace QrMenuEntegrasyon
{
    /// <summary>
    /// One row pairing a point-of-sale product with a QR menu product, holding the ids on each
    /// side.
    /// One mapping row. Its property names are both the grid binding paths and the JSON fields sent
    /// to the mapping endpoint.
    /// </summary>
    internal class DataItem
    {
        public string SefimUrun { get; set; }
        public string QrUrun { get; set; }

        public bool AciklamaChoice { get; set; }
        public bool AciklamaOption { get; set; }

        public string SefimID { get; set; }
        public string Choice1ID { get; set; }
        public string Choice2ID { get; set; }
        public string OptionID { get; set; }
        public string UrunID { get; set; }
    }
}
