/*
 * Four Product subclasses from the Market package, one for each kind of goods: a character, a
 * character's skin, a board and a power-up upgrade. Each adds a float price and a serialized game
 * enum naming the item; the skin product holds two enums, the character and the skin. Each exposes
 * these values through get-only properties, so code outside the class and its subclasses can read
 * them but not change them.
 */
using UnityEngine;
using System;
using Market;

/// <summary>
/// The game's own store products; MyStore gives each its Id from its type, and the price is the
/// coins a TransactionVirtual takes for it.
/// </summary>
[Serializable]
public class ProductCharacter : Product
{
    /// <summary>
    /// The constructor never sets these fields, so a product created with new keeps the enum's zero
    /// value and a price of 0 unless serialized data supplies them; the same holds for every class
    /// below.
    /// </summary>
    [SerializeField]
    protected eCharacterType m_characterType;
    [SerializeField]
    protected float m_price;

    public ProductCharacter(string id, string inapId, string name, string description, float quantity) : base(id, inapId, name, description, quantity)
    {
    }
    public eCharacterType CharacterType
    {
        get{return m_characterType;}
    }
    public float Price
    {
        get{return m_price;}
    }
}
[Serializable]
public class ProductCharacterSkin : Product
{
    [SerializeField]
    protected eCharacterType m_characterType;
    [SerializeField]
    protected eSkinType m_skinType;
    [SerializeField]
    protected float m_price;

    public ProductCharacterSkin(string id, string inapId, string name, string description, float quantity) : base(id, inapId, name, description, quantity)
    {
    }
    public eCharacterType CharacterType
    {
        get{return m_characterType;}
    }
    public eSkinType SkinType
    {
        get{return m_skinType;}
    }
    public float Price
    {
        get{return m_price;}
    }
}
[Serializable]
public class ProductBoard : Product
{
    [SerializeField]
    protected eBoardType m_boardType;
    [SerializeField]
    protected float m_price;

    public ProductBoard(string id, string inapId, string name, string description, float quantity) : base(id, inapId, name, description, quantity)
    {
    }
    public eBoardType BoardType
    {
        get{return m_boardType;}
    }
    public float Price
    {
        get{return m_price;}
    }
}
[Serializable]
public class ProductPowerUpUpgrade : Product
{
    [SerializeField]
    protected ePowerUpType m_powerUpType;
    [SerializeField]
    protected float m_price;

    public ProductPowerUpUpgrade(string id, string inapId, string name, string description, float quantity) : base(id, inapId, name, description, quantity)
    {
    }
    public ePowerUpType PowerUpType
    {
        get{return m_powerUpType;}
    }
    public float Price
    {
        get{return m_price;}
    }
}
