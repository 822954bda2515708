/*
 * A small reflection-based interpreter that evaluates text such as literals, left-to-right
 * arithmetic, and dotted chains of static types, properties, fields, methods and enum values. Eval
 * splits the text into ';'-separated statements and sends each one to EvalMethod. EvalMethod
 * decides whether a statement is a literal, an expression handled by EvalExpression, or a member
 * chain resolved through reflection, and evaluates call arguments by calling itself. Options, the
 * debug flag and the current EvalResult live in static fields, which every Eval or EvalDebug call
 * resets and which nested evaluations share. EvalDebug gathers errors and timings into an
 * EvalResult instead of writing them to the Unity log.
 */
using System;
using System.Text;
using System.Reflection;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Solmevio
{
	public abstract class RenrenorEval
	{
		/// <summary>
		/// These are bit flags, and ENUM combines 8 with the SurpressErrors and TryCatch bits
		/// (2|4|8 = 14). RUNTIME is TryCatch and IgnoreErrors is SurpressErrors. In this class only
		/// the SurpressErrors bit is tested, in LogError.
		/// </summary>
		public enum EVAL_OPTIONS
		{
			None             = 0,
			SurpressErrors   = 2,
			TryCatch         = 4,
			ENUM             = 8 | SurpressErrors | TryCatch,
			NOT_FROM_XML     = 16,
			LOG_ON_CALL      = 32,
			RUNTIME          = TryCatch,
			IgnoreErrors     = SurpressErrors
		}
		
		/// <summary>
		/// m_iResult is 0 after a run with no recorded error; LogError replaces it with the
		/// negative code of the latest error (-1 for a thrown exception, -2 for a missing member,
		/// and so on), so HasExecuted and HasError are opposites.
		/// </summary>
		public class EvalResult
		{
			public List<string> m_lErrors = new List<string>();
			
			public object m_pValue;
			public int m_iResult;
			
			/// <summary>
			/// m_fExecutionTime adds up, in seconds, only the time spent inside reflected invokes
			/// and field reads. m_fTotalExecutionTime is the whole EvalDebug run in milliseconds.
			/// </summary>
			protected float m_fExecutionTime;
			public float m_fTotalExecutionTime;
			protected float m_fStartTime;
			
			public EvalResult()
			{
				
			}
			
			public bool HasExecuted()
			{
				return (m_iResult == 0);
			}
			
			public bool HasError()
			{
				return (m_iResult < 0);
			}
			
			public void StartTimer()
			{
				m_fStartTime = Time.realtimeSinceStartup;
			}
			
			public void StopTimer()
			{
				// The time is added rather than assigned, so several invokes in one command add
				// up, for example 0.002 s + 0.003 s = 0.005 s.
				float fElapsedTime = Time.realtimeSinceStartup - m_fStartTime;
				m_fExecutionTime += fElapsedTime;
				m_fStartTime = 0.0f;
			}
			
			public float GetExecutionTime()
			{
				return m_fExecutionTime;
			}
			
			public float GetExecutionTimeTotal()
			{
				return m_fTotalExecutionTime;
			}
			
			public object GetOutput()
			{
				string[] pErrorsArray = m_lErrors.ToArray ();
				// With no errors, the evaluated value is returned as it is. With two errors the
				// result is "2 errors occurred!\n" followed by both messages on separate lines.
				if (pErrorsArray.Length == 0)
				     return m_pValue;
				
				string sMessage = pErrorsArray.Length + " errors occurred!\n";
				sMessage += string.Join ("\n", pErrorsArray);
				return sMessage;
			}
		}
		
		
		protected static EVAL_OPTIONS           m_eOptions;
		protected static EvalResult             m_pEvalResult;
		protected static bool                   m_bDebug;

		/// <summary>
		/// The caches are keyed by strings and also store null results, so a lookup that failed
		/// once is not repeated.
		/// </summary>
		protected static Dictionary<string, Type>           m_dCacheClasses = new Dictionary<string, Type>();
		protected static Dictionary<string, MethodInfo>     m_dCacheMethod = new Dictionary<string, MethodInfo>();
		
		/// <summary>
		/// Any of these characters outside parentheses makes EvalMethod treat a statement as
		/// arithmetic.
		/// </summary>
		protected static char[] SUPPORTED_OPERATION = new char[] {'+', '-', '*', '/'};
		/// <summary>
		/// If an unqualified Type.GetType fails, each of these names is appended as
		/// ",&lt;assembly&gt;" and tried in this order.
		/// </summary>
		protected static string[] SUPPORTED_ASSEMBLY = new string[] {"Assembly-CSharp-firstpass", "Assembly-CSharp", "UnityEngine", "System"};
		
		
		// Begin with evaluation structure
		protected static object _Eval(string sCommand)
		{
			object pResult = null;
			if (string.IsNullOrEmpty (sCommand))
				return pResult;
			
			// Splitting ignores ';' inside quotes or parentheses. Empty statements are skipped and
			// only the last one's value is returned, so "1;2;" gives 2.
			string[] acommands = GetCommands(sCommand, ';');
			for (int i = 0; i < acommands.Length; i++)
			{
				if (string.IsNullOrEmpty (acommands[i]))
					continue;
								
				// start method evaluation
				pResult = EvalMethod(acommands[i]);
			}
			return pResult;
		}
		
		
		/// <summary>
		/// Clearing m_pEvalResult switches off the timers and error collection, so errors go to the
		/// Unity log unless SurpressErrors is set; exceptions from parsing are not caught here.
		/// </summary>
		public static object Eval(string sCommand, EVAL_OPTIONS eOptions)
		{
			m_bDebug = false;
			m_pEvalResult = null;
			m_eOptions = eOptions;
			return _Eval (sCommand);
		}
		
		public static object Eval(string sCommand)
		{
			return Eval (sCommand, EVAL_OPTIONS.None);
		}
		
		/// <summary>
		/// Options are reset to None, so errors are always recorded. Invoke and method-lookup
		/// failures are caught and sent to Debug.LogError directly, so they do not change
		/// m_iResult.
		/// </summary>
		public static EvalResult EvalDebug(string sCommand)
		{
			m_bDebug = true;
			EvalResult pEvalResult = new EvalResult ();
			m_pEvalResult = pEvalResult;
			m_eOptions = EVAL_OPTIONS.None;
			
			float fStartTime = Time.realtimeSinceStartup;
			
			try
			{
				// Set before any LogError can overwrite it, because a logged error does not throw.
				// A thrown exception reports -1.
				pEvalResult.m_iResult = 0;
				pEvalResult.m_pValue = _Eval(sCommand);
			}
			catch (Exception pException)
			{
				LogError(pException.Message, -1);
			}
			
			float fEndTime = Time.realtimeSinceStartup;
			pEvalResult.m_fTotalExecutionTime = ((fEndTime - fStartTime) * (1000.0f));//Seconds -> Miliseconds
			
			return pEvalResult;
		}
		
		
		/// <summary>
		/// The checks run in this order: float with an f suffix, quoted string, quoted char,
		/// operator expression, plain literal without '.', and finally a dotted member chain.
		/// Surrounding whitespace is trimmed first.
		/// </summary>
		protected static object EvalMethod(string sCommand)
		{
			object pEvaled = null;
			sCommand = sCommand.Trim ();
			char cFirstChar = '\0';
			char cLastChar = '\0';
			
			if (sCommand.Length > 0)
			{
				cFirstChar = sCommand[0];
				cLastChar = sCommand[sCommand.Length - 1];
			}
			
			//If ends with 'f'/'F' check if it is a Float value
			if (sCommand.Length > 1)
			{
				// "2.5f" gives 2.5f. Length > 1 excludes a lone "f", and when parsing fails (a
				// name ending in f) pEvaled stays null and the other checks run.
				if (cLastChar == 'f' || cLastChar == 'F')
				{
					string sFloatCommand = sCommand.Substring(0, sCommand.Length - 1);
					float fValue;
					if (float.TryParse(sFloatCommand, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint | NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture.NumberFormat, out fValue))
					{
						pEvaled = fValue;
					}
				}
			}
			
			if (pEvaled == null)
			{
				// A string literal is recognised only when its one other quote is the last
				// character, so "\"a\"+\"b\"" is not read as one string and goes on to expression
				// handling.
				if (cFirstChar == '"' && cLastChar == '"' && sCommand.IndexOf('"', 1) == sCommand.Length - 1)
				{
					//Is string
					pEvaled = sCommand.Substring(1, sCommand.Length - 2);
				}
				else if (cFirstChar == '\'' && cLastChar == '\'')
				{
					//Is char
					pEvaled = sCommand[1];
				}
				else
				{
					// The text counts as an expression only if no operator sits inside
					// parentheses. One operator inside a call such as "Mathf.Max(1+2, 3)" makes
					// the whole text a member chain whose arguments are evaluated separately.
					int iOperator = sCommand.IndexOfAny(SUPPORTED_OPERATION);
					bool bIsExpression = false;
					if (iOperator != -1)
					{
						bIsExpression = true;
						do
						{
							bool bIsWithin = IsOperatorWithin(iOperator, '(', ')', ref sCommand);
							
							if (bIsWithin == true)
							{
								bIsExpression = false;
								break;
							}
							
							//Try find next operator
							iOperator = sCommand.IndexOfAny(SUPPORTED_OPERATION, iOperator + 1);
						} while(iOperator != -1);
					}

					//Is it a Expression?
					if (bIsExpression == true)
					{
						pEvaled = EvalExpression(sCommand);
					}
					//Is it a Primitive?
					else if (!(sCommand.Contains(".")))
					{
						// Without a dot this is a literal: empty text and "null" give null, "12L"
						// gives a long, and other text is parsed as double and truncated to int
						// ("7" gives 7, "1e3" gives 1000). Text that cannot be parsed throws, and
						// EvalDebug records that as -1.
						if (string.IsNullOrEmpty (sCommand))
							return pEvaled;
						if (sCommand == "null")
							return pEvaled;
						if (sCommand == "true")
					    {
							pEvaled = true;
						}
						else if (sCommand == "false")
						{
							pEvaled = false;
						}
						else if (cLastChar == 'l' || cLastChar == 'L')
						{
							string sLongValue = sCommand.Substring(0, sCommand.Length - 1);
							pEvaled = long.Parse (sLongValue, System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
						}
						else
						{
							string sValue = sCommand;
							double dValue = double.Parse(sValue, CultureInfo.InvariantCulture.NumberFormat);
							pEvaled = (int)(dValue);
						}
					}
					//Is it a Member?
					else
					{
						// Builds a dotted prefix one segment at a time until a type resolves.
						// Example: "UnityEngine.Time.time" tries "UnityEngine", then
						// "UnityEngine.Time", which resolves with ",UnityEngine", leaving "time"
						// as the first member.
						string[] acMembers = GetCommands (sCommand, '.');
						string sCurValue = string.Empty;
						string sLastFullType = string.Empty;
								
						Type pMemberType = null;
						int i = 0;
						while (pMemberType == null && i < acMembers.Length)
						{
							// sLastFullType keeps the prefix before the one being tried and is
							// used only in the -4 error message.
							sLastFullType = sCurValue;
							if(i == 0)
							     sCurValue = (acMembers[i]).Trim();
							else 
							        sCurValue = sCurValue + "." + (acMembers[i]).Trim();
							
							i++;
							
							// A segment that starts with a digit stops the type search, and the -4
							// error follows.
							if (Char.IsDigit(sCurValue[0]))
							{
								pMemberType = null;
								break;
							}
							
							pMemberType = GetCacheType (sCurValue);
							
							foreach (string sSupportedAssembly in SUPPORTED_ASSEMBLY)
							{
								if (pMemberType != null)
								     break;
								
								pMemberType = GetCacheType (sCurValue + "," + sSupportedAssembly);
							}
						}
						
						if (pMemberType != null)
						{
							//Evaluate Member
							
							Type pCurType = pMemberType;
							// Continues from the first segment after the type name. pEvaled starts
							// as null, so the first member must be static, an enum constant or a
							// nested type.
							for (i = i; i < acMembers.Length; i++)
							{
								if (pCurType == null)
										break;
								
								//If enum return if exist with name
								if (pCurType.IsEnum && !pCurType.IsInstanceOfType(pEvaled))
								{
									string sEnumName = acMembers[i];
									if (Enum.IsDefined(pCurType, sEnumName) == false)
										continue;
									
									object pEnumValue = Enum.Parse(pCurType, sEnumName);
									pEvaled = pEnumValue;
									continue;
								}
								
								//If method
								string sCurrA = acMembers[i]; 
								string sInvoke = sCurrA;
								string sMethodName = null;
								bool bIsGetter = false;
								object[] apParameters = null;
								
								// Arguments are the text between the first '(' and the last ')',
								// split on top-level commas, and each is evaluated recursively, so
								// they may be literals, expressions or chains. Empty parentheses
								// leave apParameters null, which matches overloads with no
								// parameters.
								int iStartParameters = sInvoke.IndexOf("(");
								if (iStartParameters != -1)
								{
									//Is Method
									sInvoke = sInvoke.Substring(0, iStartParameters);
									sInvoke = sInvoke.Trim();

									int iEndParameter = sCurrA.LastIndexOf(')');
									if (iEndParameter != -1)
									{
										string sParameters = sCurrA.Substring(iStartParameters + 1, iEndParameter - iStartParameters - 1);
										sParameters = sParameters.Trim();
										
										if (!string.IsNullOrEmpty(sParameters))
										{
											string[] asParameters = GetCommands(sParameters, ',');
											apParameters = new object[asParameters.Length];
											for (int iParam = 0; iParam < asParameters.Length; iParam++)
											{
												object pParameterValue = EvalMethod(asParameters[iParam]);
												apParameters[iParam] = pParameterValue;
											}
										}
									}
									else
									{
										LogError ("Couldn't find closing parentesis ')' for paremeters in " + sCurrA, -6);
									}
								}
								else
								{
									//Is Field
									sMethodName = sInvoke.Trim();
									// A segment without parentheses is tried as a property getter
									// "get_<name>" first, then as a field, then as a nested type.
									sInvoke = "get_" + sMethodName;
									bIsGetter = true;
								}
								
								MethodInfo pMethodInfo = null;
								try
								{
									// GetBestFitMethod may replace an entry of apParameters with a
									// one-element array for a params parameter, so the array
									// passed to Invoke can differ from the one built above.
									pMethodInfo = GetBestFitMethod(pCurType, sInvoke, apParameters);
								}
								catch (Exception pException)
								{
									UnityEngine.Debug.LogError ("[RenrenorEval] GetBestFitMethod error: " + pException.Message);
								}
								
								object pResult = null;
								if (pMethodInfo != null)
								{
									// For static methods the target passed to Invoke is ignored,
									// so a null pEvaled is acceptable here.
									if (pMethodInfo.IsStatic)
									{
										try
										{
											DebugStartTimer();
											pResult = pMethodInfo.Invoke(pEvaled, apParameters);
											DebugStopTimer();
										}
										catch (Exception pException)
										{
											UnityEngine.Debug.LogError ("[RenrenorEval] invoke error: " + pException.Message);
										}
									}
									else
									{
										// The Equals(null) check lets a type's own Equals override
										// report the object as null, which also sends it to the -9
										// error.
										if(object.ReferenceEquals(pEvaled, null) || pEvaled == null || pEvaled.Equals(null))
										{
											pResult = null;
											LogError ("TargetException: Non-static method requires a target", -9);
										}
										else
										{
											try
											{
												DebugStartTimer();
												pResult = pMethodInfo.Invoke(pEvaled, apParameters);
												DebugStopTimer();
											}
											catch (Exception pException)
											{
												UnityEngine.Debug.LogError ("[RenrenorEval] invoke error: " + pException.Message);
											}
										}
									}
									
								}
								else if (bIsGetter)
								{
									//Check for field	
									FieldInfo pFieldInfo = GetFieldInfo(pCurType, sMethodName);
									if (pFieldInfo != null)
									{
										DebugStartTimer();
										// FieldInfo.GetValue accepts a null target for static
										// fields, which is how a field directly after a type name
										// is read.
										pResult = pFieldInfo.GetValue(pEvaled);
										DebugStopTimer();
									}
									else
									{
										//Is there a subclass?
										object pSubclassType = GetSubclass(pCurType, sMethodName);
										if (pSubclassType != null)
										{
											// pResult stays null, so pEvaled becomes null and
											// pCurType stays the nested type; the next segment
											// then resolves statically on it, as in
											// "Outer.Inner.Value".
											pCurType = (Type)pSubclassType;
										}
										else
										{
											LogError ("Couldn't find Method \"" + sInvoke + "\" or Field \"" + sMethodName + "\" in \"" + pCurType.Name + "\"", -2);
										}
									}
								}
								else
								{
									LogError ("Couldn't find Method \"" + sInvoke + "\" in \"" + pCurType.Name + "\"", -3);
								}
								
								// Each step's result is the target of the next. When a result is
								// null, pCurType is not updated, so later segments are looked up
								// on the previous type with a null target.
								pEvaled = pResult;
								if (pEvaled != null)
								     pCurType = pEvaled.GetType();
							}
						}
						else
						{
							LogError ("Couldn't find \"" + sLastFullType + "\" class in Assembly!", -4);
							return pEvaled;
						}
					}
				}
			}
			return pEvaled;
		}
		
		
		/// <summary>
		/// Evaluates left to right with no precedence: "2+3*4" computes (2+3)*4 = 20. Numbers are
		/// added up as decimal and converted back to the strongest operand type. Any null or string
		/// operand switches the result to text concatenation.
		/// </summary>
		protected static object EvalExpression(string sCommand)
		{
			int iCmdPos = 0;
			char[] OPERATIONS = SUPPORTED_OPERATION;
			decimal? fCurValue = null;
			string sValues = string.Empty;
			char cLastOP = '+';
			char cCurOP;
			bool bLastIsNegative = false;
			
			Type pDecimalType = typeof (decimal);
			Type pStringType = typeof (string);
			Type pExpectedType = null;
			
			bool bHasErrors = false;
			
			do
			{
				int iLastCharIndex = iCmdPos;
				cCurOP = cLastOP;
				// IndexOfAny returns -1 after the last operand, and the loop condition's
				// post-increment then ends the loop; otherwise it moves past the operator. cCurOP
				// applies the operator found in the previous round, starting with '+' against 0.
				iCmdPos = sCommand.IndexOfAny(OPERATIONS, iCmdPos);
				string sValue;
				if (iCmdPos != -1)
				{
					// A '-' with only blanks before it flips the sign of the next operand: "3*-2"
					// reads 3, skips the empty piece, then multiplies by -2 to give -6.
					sValue = sCommand.Substring(iLastCharIndex, iCmdPos - iLastCharIndex);
					//Check negative
					if (sCommand[iCmdPos] == '-' && sValue.Trim().Length == 0)
					{
						bLastIsNegative = !(bLastIsNegative);
						continue;
					}
					
					cLastOP = sCommand[iCmdPos];
				}
				else
				{
					sValue = sCommand.Substring(iLastCharIndex, sCommand.Length - iLastCharIndex);
				}
				
				object pEvaledValue = EvalMethod(sValue);
				
				// A null operand forces concatenation. A later string operand outranks any number,
				// so "1+\"a\"" turns the running total 1 into "1" and gives "1a".
				if (pEvaledValue == null)
				{
					pExpectedType = pStringType;
				}
				
				if (pExpectedType == null)
				{
					pExpectedType = pEvaledValue.GetType();
				}
				else if (pExpectedType != pStringType)
				{
					pExpectedType = GetNumberDominantType(pExpectedType, pEvaledValue.GetType());					
				}
				
				// Types ranked 0 (bool, char, decimal and others) are also handled as text, and
				// any operator other than '+' ends evaluation with error -8 and a null result.
				if (pExpectedType == pStringType || (GetNumberTypeStrength(pExpectedType) == 0))
				{
					if (cCurOP == '+')
					{
						if (fCurValue != null)
						{
							sValues = fCurValue.Value.ToString();
							fCurValue = null;
						}
						
						sValues += pEvaledValue;
						pExpectedType = pStringType;
					}
					else
					{
						bHasErrors = true;
						LogError("Strings does not supports other operators rather than '+'!", -8);
						break;
					}
				}
				else
				{
					// Mixed numbers take the stronger type: "1+2.5f" gives 3.5 as a float. "7/2"
					// gives 3.5 as a decimal, which Convert then rounds to the int 4.
					decimal fValue = (decimal)(Convert.ChangeType(pEvaledValue, pDecimalType));
					if (bLastIsNegative == true)
					{
						fValue = decimal.Negate(fValue);
						bLastIsNegative = false;
					}
						
					if (fCurValue == null)
						fCurValue = 0;
					
					if (cCurOP == '+') 
					{
						fCurValue = decimal.Add(fCurValue.Value, fValue);
					}
					else if (cCurOP == '-')
					{
						fCurValue = decimal.Subtract(fCurValue.Value, fValue);
					}
					else if (cCurOP == '*')
					{
						fCurValue = decimal.Multiply(fCurValue.Value, fValue);
					}
					else if (cCurOP == '/')
					{
						fCurValue = decimal.Divide(fCurValue.Value, fValue);
					}
				}
			}
			while (iCmdPos++ >= 0);
			
			if (bHasErrors)
				return null;
			
			if (pExpectedType == pStringType)
			{
				return sValues;
			}
			
			return Convert.ChangeType(fCurValue.Value, pExpectedType);
		}
		
		
		/// <summary>
		/// On equal strength the right-hand type is returned.
		/// </summary>
		protected static Type GetNumberDominantType(Type pTypeLeft, Type pTypeRight)
		{
			int iStrengthLeft = GetNumberTypeStrength (pTypeLeft);
			int iStrengthRight = GetNumberTypeStrength (pTypeRight);
			
			if (iStrengthLeft > iStrengthRight)
				return pTypeLeft;
			
			return pTypeRight;
		}
		
		
		/// <summary>
		/// Ranks int 1, long 2, float 3, double 4 and string 5; every other type gets 0.
		/// </summary>
		protected static int GetNumberTypeStrength(Type pTypeLeft)
		{
			int iStrength = 0;
			if (pTypeLeft == typeof(int))
			    iStrength = 1;
			else if (pTypeLeft == typeof(long))
			    iStrength = 2;
			else if (pTypeLeft == typeof(float))
			    iStrength = 3;
			else if (pTypeLeft == typeof(double))
			    iStrength = 4;
			else if (pTypeLeft == typeof(string))
				iStrength = 5;
			
			return iStrength;
		}
		
		
		/// <summary>
		/// Returns true when a cLeft appears anywhere before the index and a cRight follows the
		/// index before any further cLeft.
		/// </summary>
		protected static bool IsOperatorWithin(int iCharIndex, char cLeft, char cRight, ref string sCommand)
		{
			bool bIsWithin = false;
			char cOp = sCommand[iCharIndex];
			
			if (iCharIndex != -1)
			{
				for (int i = iCharIndex - 1; i >= 0; --i)
				{
					char cCurChar = sCommand[i];
					if (cCurChar == cLeft)
					{
						bIsWithin = true;
						break;
					}
					
					if (cCurChar == cLeft)
					{
						bIsWithin = false;
						break;
					}
				}
				
				if (bIsWithin)
				{
					bIsWithin = false;
					for (int i = iCharIndex + 1; i < sCommand.Length; ++i)
					{
						char cCurChar = sCommand[i];
						if (cCurChar == cRight)
						{
							bIsWithin = true;
							break;
						}
						
						if (cCurChar == cLeft)
						{
							bIsWithin = false;
							break;
						}
					}
				}
			}
			
			return bIsWithin;
		}
		
		
		/// <summary>
		/// Splits only where nesting and quote counters are zero: "Foo.Bar(\"a.b\").Baz" on '.'
		/// gives "Foo", "Bar(\"a.b\")" and "Baz". The final piece is always added, so "a;" yields
		/// "a" and "".
		/// </summary>
		protected static string[] GetCommands(string sCommand, char cSeparator)
		{
			List<string> amethods = new List<string>(4);
			StringBuilder sbMethod = new StringBuilder(string.Empty);
			int iParenteses = 0;
			int iQuotation = 0;
			int iSingleQuote = 0;
			
			for (int i = 0; i < sCommand.Length; ++i)
			{
				char cCurrentChar = sCommand[i];
				
				// Quotes are counted up at the top level but down inside parentheses, so the quote
				// counters can go negative; the <= 0 tests allow for that.
				if (iParenteses == 0 && iQuotation <= 0 && iSingleQuote <= 0)
				{
					if (cCurrentChar == cSeparator)
					{
						amethods.Add(sbMethod.ToString());
						sbMethod.Length = 0;
						sbMethod.Capacity = 0;
					}
					else
					{
						sbMethod.Append(cCurrentChar);
						if (cCurrentChar == '(')
						{
							++iParenteses;
						}
						else if (cCurrentChar == '\"')
						{
							++iQuotation;
						}
						else if (cCurrentChar == '\'')
						{
							++iSingleQuote;
						}
					}
				}
				else
				{
					sbMethod.Append(cCurrentChar);
					if (cCurrentChar == ')')
					{
						--iParenteses;
					}
					else if (cCurrentChar == '(')
					{
						++iParenteses;
					}
					else if (cCurrentChar == '\"')
					{
						--iQuotation;
					}else if (cCurrentChar == '\'')
					{
						--iSingleQuote;
					}
				}
			}
			
			// An unclosed quote is only logged, and the pieces are still returned.
			if (iQuotation > 0)
			{
				LogError("Expected to finish the quote!", -5);
			}
			
			if (iSingleQuote > 0)
			{
				LogError("Expected to finish the single quote!", -10);
			}
			
			amethods.Add(sbMethod.ToString());
			
			return amethods.ToArray();
		}
		
		/// <summary>
		/// Picks the first method, in reflection's order, with the right name and argument count
		/// whose non-null arguments fit the parameter types. A null argument is accepted for any
		/// parameter, optional or not.
		/// </summary>
		protected static MethodInfo GetBestFitMethod(Type pType, string sMethodName, object[] vParameters)
		{
			MethodInfo pResult = null;
			MethodInfo[] amethodsInfel = pType.GetMethods( BindingFlags.Instance |
			                                          BindingFlags.Static |
			                                          BindingFlags.Public | 
			                                          BindingFlags.NonPublic |
			                                          BindingFlags.FlattenHierarchy);
													  
			int iLength = 0;
			if (vParameters != null)
				iLength = vParameters.Length;

			for (int i = 0; i < amethodsInfel.Length; ++i)
			{
				MethodInfo pMethod = amethodsInfel[i];
				if (pMethod.Name == sMethodName)
				{
					ParameterInfo[] aParams = pMethod.GetParameters();
					if (aParams.Length == iLength) //Method with same parameter length
					{
						if (iLength > 0)
						{
							bool bTypeIsCompatible = true;
							for (int j = 0; j < aParams.Length; ++j) //var parameter in aParams
							{
								ParameterInfo pParamInfo = aParams[j];
								object vValueType = vParameters[j];
								if (vValueType == null)
								{
									if (pParamInfo.IsOptional)
										continue;
								}
								
								if (vValueType != null)
								{
									Type pTypeToAssign = pParamInfo.ParameterType;
									Type pTypeToUse = vValueType.GetType();
									
									if (pTypeToAssign.IsAssignableFrom(pTypeToUse) == false)
									{
										bTypeIsCompatible = false;
										// A single last argument that fits the element type of a
										// params array is wrapped in a one-element array of its
										// runtime type. That array is written back into the
										// caller's argument array.
										if( pTypeToAssign.IsArray &&
											j == vParameters.Length - 1 &&
											pParamInfo.GetCustomAttributes( typeof( ParamArrayAttribute ), false ).Length > 0 &&
											pTypeToAssign.GetElementType().IsAssignableFrom( pTypeToUse ) )
										{
											bTypeIsCompatible = true;
											Array pConversion = Array.CreateInstance(pTypeToUse, 1);
											pConversion.SetValue(vValueType, 0);
											object cConversion = (object)pConversion;
											vParameters[j] = cConversion;
										}
									}
								}
							}

							if (bTypeIsCompatible)
							{
								pResult = pMethod;
								break;
							}
						}
						else
						{
							pResult = pMethod;
							break;
						}
					}
				}
			}
			
			return pResult;
		}

		/// <summary>
		/// The key joins the type's full name, the method name and each argument's runtime type, or
		/// "null" for a null argument, or "(null" when there are no arguments; null results are
		/// cached too.
		/// </summary>
		protected static MethodInfo GetBestFitMethodCache(Type pType, string sMethodName, object[] vParameters)
		{
			MethodInfo pResult;
			StringBuilder sbKey = new StringBuilder(pType.FullName);
			sbKey.Append(sMethodName);
			if (vParameters != null)
			{
				for (int iPar = 0; iPar < vParameters.Length; ++iPar)
				{
					if (vParameters[iPar] != null)
					     sbKey.Append(vParameters[iPar].GetType());
					else
						sbKey.Append("null");
				}
			}
			else
			{
				sbKey.Append("(null");
			}
			
			string sKey = sbKey.ToString();
			if (m_dCacheMethod.TryGetValue(sKey, out pResult))
			{
				//Do nothing, the value is already assigned: return pResult
			}
			else
			{
				pResult = GetBestFitMethod(pType, sMethodName, vParameters);
				m_dCacheMethod[sKey] = pResult;
			}
				
			return pResult;
		}

		protected static FieldInfo GetFieldInfo(Type pType, string sFieldName)
		{
			FieldInfo[] pFieldInfos = pType.GetFields( BindingFlags.Instance |
			                                          BindingFlags.Static |
			                                          BindingFlags.Public | 
			                                          BindingFlags.NonPublic |
			                                          BindingFlags.FlattenHierarchy);
			
			FieldInfo pResult = null;
			// The loop does not stop at the first match, so when several fields share the name the
			// last one in reflection's order wins.
			for (int i = 0; i < pFieldInfos.Length; ++i)
			{
				if (pFieldInfos[i].Name == sFieldName)
				{
					pResult = pFieldInfos[i];
				}
			}
			
			return pResult;
		}
		
		protected static object GetSubclass(Type pType, string sFieldName)
		{
			object pResult = null;
			// GetMember(string) looks only at public members. The first match is returned as a
			// MemberInfo, and the caller casts it to Type.
			MemberInfo[] amember = pType.GetMember(sFieldName);
			if (amember != null && amember.Length > 0)
			{
				MemberInfo pMemberInfo = amember[0];
				pResult = pMemberInfo;
			}
			return pResult;
		}
		
		protected static Type GetCacheType(string sKey)
		{
			Type pResultType = null;
			if (m_dCacheClasses.TryGetValue(sKey, out pResultType))
			{
			}
			else
			{
				// Names may carry an ",Assembly" suffix, and each form is cached under its own
				// key.
				pResultType = Type.GetType(sKey);
				m_dCacheClasses[sKey] = pResultType;
			}
			return pResultType;
		}

		protected static void LogError(string sError, int iId)
		{
			// With SurpressErrors set, nothing is recorded and m_iResult keeps its value.
			if((m_eOptions & EVAL_OPTIONS.SurpressErrors) == EVAL_OPTIONS.SurpressErrors)
				return;
			
			if (m_bDebug)
			{
				m_pEvalResult.m_lErrors.Add(sError);
				// Each recorded error overwrites the code, so after several errors m_iResult holds
				// the last one's code.
				m_pEvalResult.m_iResult = iId;
				return;
			}
			
			UnityEngine.Debug.LogError (sError);
		}
		
		protected static void DebugStartTimer()
		{
			// Eval sets m_pEvalResult to null, so timing happens only during EvalDebug.
			if (m_pEvalResult != null)
				m_pEvalResult.StartTimer();
		}
		
		protected static void DebugStopTimer()
		{
			if (m_pEvalResult != null)
				m_pEvalResult.StopTimer();
		}
	}
}
