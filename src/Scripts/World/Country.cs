/*
 * Country data filled from JSON by World: a name and its cities.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class Country
{
    public string Name;
    public List<City> Cities;
}
