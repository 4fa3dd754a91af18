/*
 * Holds an access and a refresh token, with property names equal to the token response's JSON
 * keys.
 */
namespace OAuth2_Anaf
{
    public class Token
    {
        public string access_token { get; set; }
        public string refresh_token { get; set; }
    }
}
