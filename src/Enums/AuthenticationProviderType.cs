using Newtonsoft.Json.Converters;
using JsonStringEnumConverter = System.Text.Json.Serialization.JsonStringEnumConverter;

namespace CYVITIX.Guardian.Contract.Enums;

/// <summary>
/// Provider type of Authentication.
/// </summary>
[System.Text.Json.Serialization.JsonConverter(typeof(JsonStringEnumConverter))]
[Newtonsoft.Json.JsonConverterAttribute(typeof(StringEnumConverter))]
public enum AuthenticationProviderType
{
    /// <summary>
    /// Salesforce Authentication Provider
    /// </summary>
    Salesforce,

    /// <summary>
    /// Zoho Authentication Provider
    /// </summary>
    Zoho,
    
    /// <summary>
    /// HubSpot Authentication Provider
    /// </summary>
    HubSpot,
    
    /// <summary>
    /// Google Authentication Provider
    /// </summary>
    Google,
    
    /// <summary>
    /// Microsoft Authentication Provider
    /// </summary>
    Microsoft,
    
    /// <summary>
    /// Salesforce ECA Authentication Provider
    /// </summary>
    SalesforceECA
}
