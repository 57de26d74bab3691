/*
 * Reasons for a tutorial demand, such as missing currency or a locked city.
 */
namespace Tutorial
{
    public enum TutorialDemandType
    {
        NotEnoughCurrency,
        CityLocked,
        BuildingNotExist,
        FeatureLocked,
        WrongCurrentCity,
        NotEnoughCurrencyForCity
    }
}
