namespace Dordaria.NetCommunication.Mail
{
    /// <summary>
    /// One mail as the server sends it; the field names are its JSON keys. rewards is a JSON
    /// object that maps an item key to its count.
    /// </summary>
    public class OneMailInfo
    {
        public int pk_mail;
        public string title;
        public string content;
        public string rewards;
        public bool is_receive;
    }
}
