/*
 * Stores one currency's balance for a bank, together with its lock state, revenue and a revenue
 * multiplier. The balance is kept only as a string passed through CryptographyService.
 */
using UnityEngine;

[System.Serializable]
public class Wallet : ICash
{
    [SerializeField] private Currency currency;
    [SerializeField] private string encryptedAmount;
    [SerializeField] private bool isUnlocked;
	public long Revenue;
	public float SpecRevenueMultiplier;

    /// <summary>
    /// New wallets start locked, with zero revenue and a multiplier of 1.
    /// </summary>
    public Wallet(Currency currency, long amount=0) 
	{
        Currency = currency;
        Amount = amount;
		SpecRevenueMultiplier = 1f;
		Revenue = 0; 
        IsUnlocked = false;
    }

    public Currency Currency {
        get
        {
            return currency;
        }
        set
        {
            currency = value;
        }
    }

    public void OnValidate() 
	{
    }

    public long Amount
    {
        get {
            long amount;
			// Every read decrypts and parses the string; a string that fails to parse reads as 0.
			return long.TryParse(CryptographyService.Decrypt(encryptedAmount),out amount) ? amount : 0 ;
        }
        set
        {
            encryptedAmount = CryptographyService.Encrypt(value.ToString());
        }
    }

    public bool IsUnlocked {
        get
        {
            return isUnlocked;
        }

        set
        {
            isUnlocked = value;
        }
    }

    public void Reset() 
	{
        Amount = 0;
    }
}
