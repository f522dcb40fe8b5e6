namespace QrMenuEntegrasyon
{
    /// <summary>
    /// Pairs a shown name with a kept id, so selection lists display Value and keep Id.
    /// One combo entry. Id is read through SelectedValuePath and Value through DisplayMemberPath.
    /// Both are kept as strings so they compare directly with DataRow text.
    /// </summary>
    internal class ComboData
    {
        public string Id { get; set; }
        public string Value { get; set; }
    }
}
