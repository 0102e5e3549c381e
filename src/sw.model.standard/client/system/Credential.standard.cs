/*
 * User name and password that a login sends to the back end.
 */
namespace com.galnotia.sw.model.client.system
{
    public class Credential
    {
        public string Username { get; set; }

        public string Password { get; set; }
    }

}
