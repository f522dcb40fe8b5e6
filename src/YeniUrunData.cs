/*
 * Holds one new product's category, name, price and description, plus the same four ids and two
 * flags that a DataItem row carries.
 */
namespace QrMenuEntegrasyon
{
    internal class YeniUrunData
    {
        public string KategoriAdi { get; set; }
        public string UrunAdi { get; set; }
        /// <summary>
        /// The price is kept as a string, not a number.
        /// </summary>
        public string SatisFiyati { get; set; }
        public string Aciklama { get; set; }
        public string SefimID { get; set; }
        public string Choice1ID { get; set; }
        public string Choice2ID { get; set; }
        public string OptionID { get; set; }
        public bool AciklamaChoice { get; set; }
        public bool AciklamaOption { get; set; }
    }
}
