/*
 * Both string overloads log at Warning severity. NullLogWriter discards every message.
 */
namespace CydaNia
{
#region ILogWriter

public abstract class ILogWriter
{
	public abstract void Write( LogSeverity severity, string message );
	public void Write( string message )
	{
		Write( LogSeverity.Warning, message );
	}

	public void LogMessage( string message )
	{
		Write( message );
	}
}

public class NullLogWriter : ILogWriter
{
	public override void Write( LogSeverity severity, string message ) { }
}
#endregion

}
