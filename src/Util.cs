/*
 * Parses JSON text with System.Text.Json into string-keyed maps. Each value is turned into its
 * string form, so numbers and nested objects come back as text.
 */
using System.Collections.Generic;
using System.Text.Json;

/// <summary>
/// Reads the Graph API answers.
/// </summary>
public static class Util
{
    public static Dictionary<string, string> DeserializeJSONProfile(string rawJson)
    {
        var profile = new Dictionary<string, string>();
        using (var document = JsonDocument.Parse(rawJson))
        {
            foreach (var property in document.RootElement.EnumerateObject())
            {
                // A repeated name keeps its last value, because the indexer overwrites. A root
                // that is not an object makes EnumerateObject throw.
                profile[property.Name] = property.Value.ToString();
            }
        }
        return profile;
    }

    public static List<object> DeserializeJSONFriends(string rawJson)
    {
        var friends = new List<object>();
        using (var document = JsonDocument.Parse(rawJson))
        {
            JsonElement friendsElement, data;
            // Only root.friends.data is read, and the list comes back empty if either property is
            // missing. If data is not an array, or an item is not an object, enumeration throws.
            if (document.RootElement.TryGetProperty("friends", out friendsElement) && friendsElement.TryGetProperty("data", out data))
            {
                foreach (var item in data.EnumerateArray())
                {
                    var friend = new Dictionary<string, object>();
                    foreach (var property in item.EnumerateObject())
                    {
                        friend[property.Name] = property.Value.ToString();
                    }
                    friends.Add(friend);
                }
            }
        }
        return friends;
    }
}
