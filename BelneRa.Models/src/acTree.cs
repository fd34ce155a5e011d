/*
 * Defines a tree node whose parent and children are held as plain strings.
 */
namespace BelneRa.Models;

public interface acTree
{
    string acid { get; set; }
    string parent { get; set; }
    string acname { get; set; }
    string type { get; set; }
    string children { get; set; }
}
