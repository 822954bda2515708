/*
 * Checks a proposed player name against separate rules. Each rule gives a pass result and a
 * localized reason text to show when it fails. Callers set the new name, and for the
 * unchanged-name rule also the player profile, before calling IsValid. Length limits come from
 * server definitions. The bad-word list comes from a downloaded file, split into one regex pattern
 * per line and cached until ClearCache.
 */
using System;

using Solmevio.Localization;
using Solmevio.Utils;

namespace PlayerNameValidation {
	public abstract class BaseValidation {
		internal ProfileData m_pPlayerSource;
		internal string m_sNewName;

		public abstract bool IsValid();
		public abstract string GetReason();
	}
	
	public class BlackList : BaseValidation {

		private static string m_sBadWordsAsset;
		private static string[] m_sBadWordsList = null;

		public override bool IsValid() {
			bool	bIsValid = true;

			if ( HasBadWords( m_sNewName)) {
				bIsValid = false;
			}
			
			return bIsValid;
		}

		public override string GetReason() {
			return Lokaki.GetText( 531);
		}
		
		/// <summary>
		/// Each line is matched case-insensitively as a regex anywhere in the text, and the first
		/// non-empty match rejects the name. An empty line only matches the empty string, so it
		/// never rejects. A pattern that fails to parse logs an error and ends the whole check with
		/// false.
		/// </summary>
		public static bool HasBadWords( string text){
			string[] lists = GetBadWordList();

		    foreach(string badword in lists)
		    {
		    	// After splitting on '\n', lines from CRLF text still end in '\r', which would
		    	// otherwise become part of the pattern.
		    	string pattern	= badword.Replace("\r","");
		    	try
		    	{
			    	System.Text.RegularExpressions.Match match 	= System.Text.RegularExpressions.Regex.Match( text, pattern, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
			    	if(match.Value!=string.Empty)return true;
		    	}catch(Exception){
		    		UnityEngine.Debug.LogError("regex error with "+pattern);
		    		return false;
		    	}
		    	
		    }
		    return false;
		}
		
		private static string[] GetBadWordList(){
			// The list is reloaded while the cache is null or empty, so after ClearCache the next
			// check reads the file again.
			if(m_sBadWordsList == null || m_sBadWordsList.Length == 0){
				string badwords = GameDataDownloader.GetInstance().GetFile(GameDataDownloader.FILES.BadWords);
				m_sBadWordsList = badwords.Split(new char[]{'\n'});
			}
			return m_sBadWordsList;
		}

		public static void ClearCache(){
			m_sBadWordsList = null;
		}

		private static string GetBadWords()
		{
			if ( m_sBadWordsAsset == null)
			{
				RegisterBadwords(GameDataDownloader.GetInstance().GetFile(GameDataDownloader.FILES.BadWords));
				if ( m_sBadWordsAsset == null)
				{
					UnityEngine.Debug.LogError("[NameValidator] Bad words path(s) is invalid.");
					return string.Empty;
				}
			}

			return m_sBadWordsAsset;
		}
		
		/// <summary>
		/// Builds one alternation pattern: every line break becomes '|', and the whole is wrapped
		/// so a listed word only matches as a whole word, optionally padded with underscores or
		/// digits.
		/// </summary>
		public static void RegisterBadwords( string sTxtDoc)
		{
		    m_sBadWordsAsset = sTxtDoc;
		    m_sBadWordsAsset = m_sBadWordsAsset.Insert(0, @"\b([_\d])*(");
		    m_sBadWordsAsset = m_sBadWordsAsset + @")([_\d])*\b";
		    m_sBadWordsAsset = m_sBadWordsAsset.Replace( "\r\n", "|");
		    m_sBadWordsAsset = m_sBadWordsAsset.Replace( "\n", "|");
		    m_sBadWordsAsset = m_sBadWordsAsset.Replace( "\r", "|");
		}
	}
	
	public class CharacterCountLimit : BaseValidation {
		public override bool IsValid() {
			bool	bIsValid = true;

			int nameCount = m_sNewName.Length;

			// The limit is exclusive: with a limit of 16, a 15-character name passes and a
			// 16-character name fails.
			if ( nameCount >= GetCharCount()) {
				bIsValid = false;
			}
			
			return bIsValid;
		}

		public override string GetReason() {
			return Lokaki.GetText( 529).Replace( "<Amount>", RenrenorGeneralUtility.ThousandFormat( GetCharCount()));
		}
		
		public int GetCharCount() {
			return GameServerDefs.GetData().GetNameValidationChars()[1];
		}
	}

	public class CharacterCountMinimun : BaseValidation {
		public override bool IsValid() {
			bool	bIsValid = true;

			int nameCount = m_sNewName.Length;

			// With a minimum of 3, "ab" fails and "abc" passes.
			if ( nameCount < GetCharCount()) {
				bIsValid = false;
			}
			
			return bIsValid;
		}

		public override string GetReason() {
			return Lokaki.GetText( 530).Replace( "<Amount>", RenrenorGeneralUtility.ThousandFormat( GetCharCount()));
		}
		
		public int GetCharCount() {
			return GameServerDefs.GetData().GetNameValidationChars()[0];
		}
	}

	public class InvalidCharacter : BaseValidation {
		public override bool IsValid() {
			bool	bIsValid = true;

			// Matches any single ASCII punctuation character, including brackets, underscore and
			// hyphen; letters, digits and spaces pass.
			string pattern = "[][!\"#$%&'()*+,./:;<=>?@\\^_`{|}~-]";

			if(System.Text.RegularExpressions.Regex.IsMatch(m_sNewName, pattern)){
				bIsValid = false;
			}
			
			return bIsValid;
		}

		public override string GetReason() {
			return Lokaki.GetText(544);
		}
	}

	public class NoChange: BaseValidation {
		public override bool IsValid() {
			bool	bIsValid = true;

			// The comparison is exact and case-sensitive, so changing only letter case counts as a
			// change.
			if(m_pPlayerSource.GetDisplayName() == m_sNewName)bIsValid = false;
			
			return bIsValid;
		}

		public override string GetReason() {
			return Lokaki.GetText( 528);
		}
	}
}
