namespace QuavaRix
{
    /// <summary>
    /// Exchange rules that the client and the server share.
    /// </summary>
    public static class ExchangeCalc
    {
        /// <summary>
        /// Crystals that buy at least the lacking coins, whole crystals only.
        /// </summary>
        public static int CoinToCrystal(int lackCoin, int coinPerCrystal)
        {
            if (lackCoin <= 0)
            {
                return 0;
            }
            return (lackCoin + coinPerCrystal - 1) / coinPerCrystal;
        }
    }
}
