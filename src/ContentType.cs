namespace TVDataSourceLib
{
    /// <summary>
    /// Define the type of content.
    /// </summary>
    public enum ContentType
    {
        Live,
        VOD,
        ASF,
    }
}
