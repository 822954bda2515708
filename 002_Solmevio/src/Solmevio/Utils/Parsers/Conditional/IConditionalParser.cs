namespace Solmevio.Utils.Parsers.Conditional
{
	/// <summary>
	/// Evaluates a coroutine tree node's conditional once the context values have been written
	/// into it, e.g. "( True and ! False ) or False".
	/// </summary>
	public interface IConditionalParser
	{
		bool Parse(string sExpression);
	}
}
