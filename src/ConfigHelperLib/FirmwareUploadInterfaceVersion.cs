namespace ConfigHelperLib
{
    /// <summary>
    /// The web interface a board's firmware offers for uploads, named by the firmware date that
    /// introduced it. The InterfaceN names are the same values under the names the firmware and
    /// FPGA steps use.
    /// </summary>
    public enum FirmwareUploadInterfaceVersion
    {
        Unknown,
        LEGACY,
        V2016_FEB_29,
        V2016_NOV_18,
        Interface1 = V2016_FEB_29,
        Interface2 = LEGACY,
        Interface3 = V2016_NOV_18
    }
}
