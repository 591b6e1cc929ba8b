using Core.Loading;

namespace GameState
{
    public static class CurrencyHelper
    {
        public static void AddCurrency(int amount)
        {
            PlayerPreferences.currency += amount;
        }
    }
}
