namespace ConfigHelperLib
{
    /// <summary>
    /// The web interface a board's firmware offers for uploads, named by the firmware date that
    /// introduced it.
    /// </summary>
    public enum FirmwareUploadInterfaceVersion
    {
        Unknown,
        LEGACY,
        V2016_FEB_29,
        V2016_NOV_18
    }
}
