namespace Com
{
    /// <summary>
    /// Every value is set explicitly, so reordering members keeps them unchanged. -1 marks a drive
    /// type that cannot be recognised.
    /// </summary>
    public enum DriverType
    {
        /// <summary>  
        /// DRIVE_FIXED 值表示指定的驱动器为固定驱动器(如硬盘)。  
        /// </summary>  
        DRIVE_FIXED = 0,

        /// <summary>  
        /// DRIVE_REMOVABLE 值表示指定的驱动器为可移动驱动器(如软盘驱动器)。  
        /// </summary>  
        DRIVE_REMOVABLE = 1,

        /// <summary>  
        /// DRIVE_REMOTE 值表示指定的驱动器为远程(网络)驱动器。  
        /// </summary>  
        DRIVE_REMOTE = 2,

        /// <summary>  
        /// DRIVE_CDROM 值表示指定的驱动器为CD–ROM驱动器。  
        /// </summary>  
        DRIVE_CDROM = 3,

        /// <summary>  
        /// DRIVE_RAMDISK 值表示指定的驱动器为RAM磁盘。  
        /// </summary>  
        DRIVE_RAMDISK = 4,

        /// <summary>  
        /// -1 值表示驱动器类型无法识别。  
        /// </summary>  
        DRIVE_UNKNOWDRIVER = -1
    }
}
