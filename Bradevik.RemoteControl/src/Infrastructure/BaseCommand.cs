/*
 * Empty marker bases; the type argument of BaseDataCommand names the data type of a command.
 */
namespace Bradevik.RemoteControl.Infrastructure
{
    public abstract class BaseCommand
    {

    }

    public abstract class BaseDataCommand<TData>
    {

    }
}
