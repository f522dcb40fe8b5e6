namespace QrMenuEntegrasyon
{
    /// <summary>
    /// Pairs a shown name with a kept id, so selection lists display Value and keep Id.
    /// </summary>
    internal class ComboData
    {
        public string Id { get; set; }
        public string Value { get; set; }
    }
}
