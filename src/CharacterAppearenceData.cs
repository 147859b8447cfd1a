/*
 * Tracks what a character wears. Outfit maps each socket to an Equipment blueprint entry or null.
 * Invisibles marks sockets hidden because another worn item clears them. Initialize seeds both
 * maps with the same seven sockets, empty and visible. The constructor leaves both maps empty, so
 * Initialize, or a CopyFrom that calls it, must run before any socket lookup, because reading a
 * missing key throws KeyNotFoundException. SetEquipment and UnsetEquipment keep Invisibles in step
 * with Outfit through each item's ClearParts mask. GetVisibleEquippment, CanEquippable and
 * GetAvatarOutfit read that state back.
 */
using System;
using System.Collections.Generic;

using QuavaRix;
using QuavaRix.Blueprint;

using Debug = UnityEngine.Debug;

public class CharacterAppearenceData
{
    public CharacterAppearenceData() {
        this.Outfit    = new Dictionary<Socket, Equipment>();
        this.Invisibles = new Dictionary<Socket, bool>();
    }

    public Gender                      Gender      { get; set; }
    public Dictionary<Socket, Equipment> Outfit      { get; set; }
    /// <summary>
    /// A true entry means another item's ClearParts hides this socket; GetVisibleEquippment then
    /// reports the socket as empty even when Outfit holds an item there.
    /// </summary>
    public Dictionary<Socket, bool>      Invisibles  { get; set; }
    public int                           HairColorRefID { get; set; }
    public int                           SkinColorRefID { get; set; }


    public void CopyFrom( CharacterAppearenceData appearenceData )
    {
        // Initialize runs first so earlier state is wiped. The loops then overwrite the seven
        // default keys and add any extra keys the source holds, while sockets the source lacks
        // keep null and false.
        this.Initialize();

        this.Gender = appearenceData.Gender;

        foreach( var kvp in appearenceData.Outfit )
        {
            this.Outfit[kvp.Key] = kvp.Value;
        }

        // Invisibles is copied as stored, not rebuilt from the copied items' ClearParts.
        foreach( var kvp in appearenceData.Invisibles )
        {
            this.Invisibles[kvp.Key] = kvp.Value;
        }

        this.HairColorRefID = appearenceData.HairColorRefID;
        this.SkinColorRefID = appearenceData.SkinColorRefID;
    }

    public void CopyFrom( Gender gender, AvatarOutfit outfitData )
    {
        // Each reference ID goes through SetEquipment(int), so a value of zero or less leaves that
        // socket empty, and a found item lands in the socket named by its own Socket. The two hand
        // sockets stay empty after this call.
        this.Initialize();

        this.Gender         = gender;
        this.HairColorRefID = outfitData.HairColorRef;
        this.SkinColorRefID = outfitData.SkinColorRef;

        this.SetEquipment( outfitData.HairRef    );
        this.SetEquipment( outfitData.FaceRef    );
        this.SetEquipment( outfitData.BodyRef    );
        this.SetEquipment( outfitData.HeadAccRef );
        this.SetEquipment( outfitData.BodyAccRef );
    }

    public void Initialize()
    {
        // Clear must come before the Add calls because Dictionary.Add throws on a key that already
        // exists.
        this.Outfit.Clear();
        this.Outfit.Add( Socket.Hair,      null );
        this.Outfit.Add( Socket.Face,      null );
        this.Outfit.Add( Socket.Body,      null );
        this.Outfit.Add( Socket.HeadAcc,   null );
        this.Outfit.Add( Socket.BodyAcc,   null );
        this.Outfit.Add( Socket.RightHand, null );
        this.Outfit.Add( Socket.LeftHand,  null );

        this.Invisibles.Clear();
        this.Invisibles.Add( Socket.Hair,      false );
        this.Invisibles.Add( Socket.Face,      false );
        this.Invisibles.Add( Socket.Body,      false );
        this.Invisibles.Add( Socket.HeadAcc,   false );
        this.Invisibles.Add( Socket.BodyAcc,   false );
        this.Invisibles.Add( Socket.RightHand, false );
        this.Invisibles.Add( Socket.LeftHand,  false );
    }

    public void SetHairColor( int hairColorRefID )
    {
        this.HairColorRefID = hairColorRefID;
    }

    public void SetSkinColor( int skinColorRefID )
    {
        this.SkinColorRefID = skinColorRefID;
    }

    public void SetEquipment( int equipmentRefID )
    {
        // Zero or negative IDs mean no item and are ignored; a positive ID is looked up in the
        // equipment blueprint table and handed to the Equipment overload.
        if( equipmentRefID > 0 )
        {
            SetEquipment( BlueprintStorage.Instance.Tables.Equipment[equipmentRefID] );
        }
    }

    public void SetEquipment( Equipment equipmentRef )
    {
        if( equipmentRef == null ) return;

        // The target socket comes from the item itself, so the caller never picks where it goes.
        var socket = equipmentRef.Socket;

        var equipped = this.Outfit[socket];
        // The previous item's hidden parts are shown again before the new item's parts are hidden.
        // In the other order, a part cleared by both items would end up visible. Example: if the
        // old and new items both clear HeadAcc, HeadAcc is first unhidden and then hidden again,
        // so it stays hidden.
        if( equipped != null ) this.SetVisible( (Socket)equipped.ClearParts, true );

        this.Outfit[socket] = equipmentRef;

        this.SetVisible( (Socket)equipmentRef.ClearParts, false );
    }

    public void UnsetEquipment( Socket socket )
    {
        // An empty socket is a no-op; otherwise the parts the removed item cleared become visible
        // again before the slot is emptied.
        var equipped = this.Outfit[socket];
        if( equipped != null )
        {
            this.SetVisible( (Socket)equipped.ClearParts, true );
            this.Outfit[socket] = null;
        }
    }

    /// <summary>
    /// The mask is treated as Socket bit flags. Each of the seven sockets whose bit is set gets its
    /// Invisibles entry set to the opposite of visible, and other bits are ignored. Example:
    /// Hair|HeadAcc with visible false marks Hair and HeadAcc hidden and leaves the rest untouched.
    /// </summary>
    void SetVisible( Socket sockets, bool visible )
    {
        var invisibles = !visible;

        if( (sockets & Socket.Hair) == Socket.Hair )
        {
            this.Invisibles[Socket.Hair] = invisibles;
        }
        if( (sockets & Socket.Face) == Socket.Face )
        {
            this.Invisibles[Socket.Face] = invisibles;
        }
        if( (sockets & Socket.Body) == Socket.Body )
        {
            this.Invisibles[Socket.Body] = invisibles;
        }
        if( (sockets & Socket.HeadAcc) == Socket.HeadAcc )
        {
            this.Invisibles[Socket.HeadAcc] = invisibles;
        }
        if( (sockets & Socket.BodyAcc) == Socket.BodyAcc )
        {
            this.Invisibles[Socket.BodyAcc] = invisibles;
        }
        if( (sockets & Socket.LeftHand) == Socket.LeftHand )
        {
            this.Invisibles[Socket.LeftHand] = invisibles;
        }
        if( (sockets & Socket.RightHand) == Socket.RightHand )
        {
            this.Invisibles[Socket.RightHand] = invisibles;
        }
    }

    // socket에 해당하는 장착 데이터가 있으나 visible flag가 false인 경우 null을 반환한다.
    public Equipment GetVisibleEquippment( Socket socket )
    {
        // Both maps must contain the socket, or the indexers throw.
        var equipment = this.Outfit[socket];
        return equipment != null && !this.Invisibles[socket] ? equipment : null;
    }

    public bool CanEquippable( Equipment equipmentRef )
    {
        // 본인이 Invisible로 설정되어 있으면 착용 불가
        var socket = equipmentRef.Socket;
        if( this.Invisibles[socket] ) return false;

        // 본인 하위에 있는 레이어를 착용한 경우가 있으면 착용 불가
        var clearParts = (Socket)equipmentRef.ClearParts;
        var values     = System.Enum.GetValues( typeof(Socket) );
        foreach( var value in values )
        {
            var socketPart = (Socket)value;
            // Undefined is skipped because, being zero, the mask test would match every mask.
            if( socketPart == Socket.Undefined ) continue;

            // Example: an item whose ClearParts includes Hair is refused while Hair is already
            // hidden by another item, since only the current Invisibles flags are checked.
            if( (clearParts & socketPart) == socketPart && this.Invisibles[socketPart] ) return false;
        }

        return true;
    }

    public AvatarOutfit GetAvatarOutfit()
    {
        // Only the five body and accessory sockets are written back, so hand items are not part of
        // the result. An empty socket leaves that field at whatever new AvatarOutfit holds.
        var outfitData = new AvatarOutfit();

        if( this.Outfit[Socket.Hair] != null )
        {
            outfitData.HairRef = this.Outfit[Socket.Hair].ID;
        }
        if( this.Outfit[Socket.Face] != null )
        {
            outfitData.FaceRef = this.Outfit[Socket.Face].ID;
        }
        if( this.Outfit[Socket.Body] != null )
        {
            outfitData.BodyRef = this.Outfit[Socket.Body].ID;
        }
        if( this.Outfit[Socket.HeadAcc] != null )
        {
            outfitData.HeadAccRef = this.Outfit[Socket.HeadAcc].ID;
        }
        if( this.Outfit[Socket.BodyAcc] != null )
        {
            outfitData.BodyAccRef = this.Outfit[Socket.BodyAcc].ID;
        }

        outfitData.HairColorRef = this.HairColorRefID;
        outfitData.SkinColorRef = this.SkinColorRefID;

        return outfitData;
    }

    public bool IsEquipped( int equipmentRefID )
    {
        // Every socket is scanned, hands included, and matching is by blueprint ID, so the result
        // is true if the item sits in any slot.
        foreach( var kvp in this.Outfit )
        {
            if( kvp.Value != null && kvp.Value.ID == equipmentRefID )
                return true;
        }

        return false;
    }
}
