namespace JALNEDOR.Serialize
{
    public static class StringExtensions
    {
        /// <summary>
        /// Compares two dotted versions part by part as numbers ("1.10" is newer than "1.9"; a missing
        /// part counts as 0): 1 when a is newer than b, 0 when equal, -1 when older.
        /// </summary>
        public static int CompareVersion(this string a, string b)
        {
            string[] aParts = a.Split('.');
            string[] bParts = b.Split('.');
            int length = System.Math.Max(aParts.Length, bParts.Length);
            for (int i = 0; i < length; i++)
            {
                int aNum = 0;
                int bNum = 0;
                if (i < aParts.Length)
                {
                    int.TryParse(aParts[i], out aNum);
                }
                if (i < bParts.Length)
                {
                    int.TryParse(bParts[i], out bNum);
                }
                if (aNum != bNum)
                {
                    return aNum > bNum ? 1 : -1;
                }
            }
            return 0;
        }
    }
}
