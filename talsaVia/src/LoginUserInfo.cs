/*
 * Data contracts for the user-info JSON reply: a status integer and a data object whose four
 * string members map to keys of the same names, left null when absent.
 */
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Xml.Serialization;

namespace talsaVia
{
    [DataContract]
    public class LoginUserInfo
    {
        [DataMember(Order = 0)]
        public UserInfo data { get; set; }
        [DataMember(Order = 1)] 
        public int status { get; set; }
    }
    [DataContract]
    public class UserInfo
    {
        [DataMember()]
        public string unitName { get; set; }
        [DataMember()]
        public string organName { get; set; }
        [DataMember()]
        public string realName { get; set; }
        [DataMember()]
        public string userId { get; set; }
    }

}
