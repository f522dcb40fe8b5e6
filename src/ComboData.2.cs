namespace QrMenuEntegrasyon
{
    /// <summary>
    /// One combo entry. Id is read through SelectedValuePath and Value through DisplayMemberPath.
    /// Both are kept as strings so they compare directly with DataRow text.
    /// </summary>
    internal class ComboData
    {
        public string Id { get; set; }
        public string Value { get; set; }
    }
}
