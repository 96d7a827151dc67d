namespace ConfigHelperLib
{
    public static class CPUInfo
    {
        /// <summary>
        /// Set by Form1.FindFirmwareUpdateInterface from the board's firmware date; every upload,
        /// reset and reboot step chooses its script by it.
        /// </summary>
        public static FirmwareUploadInterfaceVersion CurrentFirmwareWEBInterfaceForUpload { get; set; }
    }
}
