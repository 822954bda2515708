/*
 * Holds one country's id, localized-name id, rank and gold, silver and bronze medal counts, and
 * converts them to and from JSON hashtables under the key constants below. The constructor sets
 * the ids and rank to -1 and every medal to 0. FromJsonObject overwrites only the fields whose
 * keys are present. ToJsonHashtable writes all four keys every time, while Flag is never written
 * or read.
 */
using Solmevio;
using Solmevio.JSON;
using Solmevio.Utils.Extensions;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

using Solmevio.Localization;
using UnityEngine;

[DebuggerDisplay("{DebuggerDisplay}")]
public class CountryData : JsonObjectData
{
    public const string MEDAL_KEY_GOLD = "gold";

    public const string MEDAL_KEY_SILVER = "silver";

    public const string MEDAL_KEY_BRONZE = "bronze";

    public const string JSON_KEY_ID = "id";

    public const string JSON_KEY_LOKAKI_ID = "lokaki_id_name";

    public const string JSON_KEY_MEDALS = "medals";

    public const string JSON_KEY_RANK = "rank";

    public int Id { get; set; }
    public int NameLokakiId { get; set; }
    /// <summary>
    /// The constructor fills this with all three medal keys, which ToString indexes directly; a
    /// replacement dictionary set here that lacks one of them makes ToString throw
    /// KeyNotFoundException.
    /// </summary>
    public Dictionary<string, int> Medals { get; set; }
    public int Rank { get; set; }

    public string Flag { get; set; }

    public CountryData()
    {
        Id = -1;
        NameLokakiId = -1;
        Medals = new Dictionary<string, int>();

        Medals.Add(MEDAL_KEY_GOLD, 0);
        Medals.Add(MEDAL_KEY_SILVER, 0);
        Medals.Add(MEDAL_KEY_BRONZE, 0);
        Rank = -1;
    }

    public override void FromJsonObject(JsonObjectHelper pData)
    {
        base.FromJsonObject(pData);

        // Each field is read only when its key exists, so a partial payload keeps the
        // constructor's defaults, such as Rank -1 when "rank" is missing.
        if (pData.ContainsKey(JSON_KEY_ID))
        {
            Id = pData.GetInt(JSON_KEY_ID, -1);
        }

        if (pData.ContainsKey(JSON_KEY_LOKAKI_ID))
        {
            NameLokakiId = pData.GetInt(JSON_KEY_LOKAKI_ID, -1);
        }

        if (pData.ContainsKey(JSON_KEY_RANK))
        {
            Rank = pData.GetInt(JSON_KEY_RANK, -1);
        }

        if (pData.ContainsKey(JSON_KEY_MEDALS))
        {
            JsonObjectHelper medalsData;
            medalsData = new JsonObjectHelper(pData.GetHastable(JSON_KEY_MEDALS));

            // Medal keys are also checked one by one, so a payload with only "gold" leaves silver
            // and bronze at their previous values.
            if (medalsData.ContainsKey(MEDAL_KEY_GOLD))
            {
                Medals[MEDAL_KEY_GOLD] = medalsData.GetInt(MEDAL_KEY_GOLD, -1);
            }

            if (medalsData.ContainsKey(MEDAL_KEY_SILVER))
            {
                Medals[MEDAL_KEY_SILVER] = medalsData.GetInt(MEDAL_KEY_SILVER, -1);
            }

            if (medalsData.ContainsKey(MEDAL_KEY_BRONZE))
            {
                Medals[MEDAL_KEY_BRONZE] = medalsData.GetInt(MEDAL_KEY_BRONZE, -1);
            }
        }
    }

    public override Hashtable ToJsonHashtable()
    {
        Hashtable d = new Hashtable();

        d.Add(JSON_KEY_ID, Id);
        d.Add(JSON_KEY_LOKAKI_ID, NameLokakiId);
        d.Add(JSON_KEY_RANK, Rank);
        // The medal dictionary becomes a nested Hashtable, the same shape FromJsonObject reads
        // back through GetHastable.
        d.Add(JSON_KEY_MEDALS, Medals.ToHashtable());

        return d;
    }

    public override string ToString()
    {
        string res = string.Empty;

        res += "ID [" + Id.ToString() + "] ";

        res += "Rank [" + Rank.ToString() + "] ";
            
        res += "Gold Medals [" + Medals[MEDAL_KEY_GOLD] + "]";
        res += "Silver Medals [" + Medals[MEDAL_KEY_SILVER] + "]";
        res += "Bronze Medals [" + Medals[MEDAL_KEY_BRONZE] + "]";

        return res;
    }

    public string DebuggerDisplay
    {
        get
        {
            // The localized country name is looked up from NameLokakiId each time the debugger
            // shows the object.
            return string.Format("id = {0}, name = \"{1}\"", Id, Lokaki.GetText(NameLokakiId));
        }
    }
}
