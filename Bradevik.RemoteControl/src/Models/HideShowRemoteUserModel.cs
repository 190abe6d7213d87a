/*
 * One user entry in the hide/show list: nickname, power device, id, phone number, HrmBeltId, and
 * whether the user is active.
 */
namespace Bradevik.RemoteControl.Models
{
    public class HideShowRemoteUserModel
    {
        public string NickName { get; set; }
        public string PowerDevice { get; set; }
        public int BradevikId { get; set; }
        public string PhoneNumber { get; set; }
        public bool IsActive { get; set; }
        public string HrmBeltId { get; set; }
    }
}
