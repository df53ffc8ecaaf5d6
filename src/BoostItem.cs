/*
 * Holds one boost offer, mapped to JSON keys by attributes: which boost, its title, description,
 * icon name, price, and whether it costs hard currency.
 */
using UnityEngine;

public class BoostItem
{
    public BoostItem()
    {
    }

    [JsonSerializable("boost")]
    public BoostType boost { get; set; }

    [JsonSerializable("title")]
    public string Title { get; set; }

    [JsonSerializable("description")]
    public string Description { get; set; }

    [JsonSerializable("isHard")]
    public bool IsHardCurrency { get; set; }

    [JsonSerializable("iconName")]
    public string Icon { get; set; }

    [JsonSerializable("price")]
    public int Price { get; set; }
}
