/*
 * Plain contact details of a user, first and last name, email and phone, as four strings with no
 * validation or defaults here.
 */
using System.Runtime.Serialization;

namespace ValteMex.Orion.Licensing.Contract
{
    [DataContract(Name = "UserDetailsData", Namespace = "http://schemas.valtemex.com/2016/Orion/Licensing")]
    public class UserDetailsData
    {
        [DataMember]
        public string FirstName { get; set; }

        [DataMember]
        public string LastName { get; set; }

        [DataMember]
        public string Email { get; set; }

        [DataMember]
        public string PhoneNumber { get; set; }
    }
}
