/*
 * Gem balance operations; the balance comes back through a callback, not a return value.
 */
using System;

public interface ICurrencyManager
{
    void IncBalance(int amount);
    void DecBalance(int amount);
    void GetBalance(Action<int> Callback);
    void SetBalance(int newbalance);
}
