namespace DRAVOLIA
{
    public static class SharedAssemblyInfo
    {
        public const string COMPANY_NAME = "DRAVOLIA, spol. s r.o.";
        public const string COPYRIGHT = "© 2017";
        public const string SNAPSHOT_MODIFIER = " Snapshot";
        public const string DEBUG_MODIFIER = " (DEBUG)";
    }
}
