/*
 * A named gauge entry with an ID and an array of zone values.
 */
namespace Bradevik.RemoteControl.Models
{
    public class GaugeSetting
    {
        public string ID { get; set; }
        public string Name { get; set; }
        public int[] Zones { get; set; }
    }
}
