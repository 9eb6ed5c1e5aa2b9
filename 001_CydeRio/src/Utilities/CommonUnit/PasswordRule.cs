/*
 * Checks a candidate password against length and character rules and reports the first rule it
 * breaks. PasswordRuleCheck stores the password, then CheckPassword runs CheckLength before
 * CheckRestriction, so a password that is too short and also has bad characters reports
 * PwdLengthError. CheckRestriction writes its verdict to the shared _result field, which
 * CheckPassword returns when that check fails. Length bounds default to 8 and 32 and can be
 * changed, while complexity has no setter and stays 3.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CydeRio.Utilities.CommonUnit
{
    /// <summary>
    /// パスワードの複雑性チェックルールクラス
    /// </summary>
    class PasswordRule
    {
        // チェック対象のパスワード
        private string _passWord = "";

        // パスワードの最小長
        private int _minLength = 8;

        // パスワードの最大長
        private int _maxLength = 32;

        // パスワードの文字種複雑性
        private int _complexity = 3;

        // パスワードチェック結果
        private CheckResult _result = CheckResult.PwdLengthError;


        public string passWord {
            get { return _passWord; }
            set { _passWord = value; }
        }

        public int minLength {
            get { return _minLength; }
            set { _minLength = value; }
        }

        /// <summary>
        /// If minLength is set above maxLength, every password fails the length check.
        /// </summary>
        public int maxLength
        {
            get { return _maxLength; }
            set { _maxLength = value; }
        }

        public int complexity
        {
            get { return _complexity; }
        }

        public enum CheckResult
        {
            OK,
            PwdLengthError,
            PwdUseWordError,
            PwdWordKindError
        }

        /// <summary>
        /// Overwrites the stored password and re-runs every check, so _result reflects only the
        /// latest call; a null argument makes CheckLength throw when it reads Length.
        /// </summary>
        public CheckResult PasswordRuleCheck(string password)
        {
            _passWord = password;
            return CheckPassword();
        }

        /// <summary>
        /// パスワードチェック関数
        /// </summary>
        /// <returns></returns>
        private CheckResult CheckPassword()
        {
            // チェック処理

            // 長さチェック
            if (!CheckLength())
            {
                // チェックエラー
                return PasswordRule.CheckResult.PwdLengthError;
            }

            // 文字種チェック
            if (!CheckRestriction())
            {
                // _result here is PwdUseWordError or PwdWordKindError, whichever CheckRestriction
                // set.
                return _result;
            }
            return PasswordRule.CheckResult.OK;
        }

        /// <summary>
        /// 文字数チェック関数
        /// </summary>
        /// <returns></returns>
        private bool CheckLength()
        {
            // 認証元パスワード文字数チェック
            if(_passWord.Length < _minLength || _passWord.Length > _maxLength)
            {
                // Length counts UTF-16 code units, so with the defaults a 7-character password
                // fails and 8 through 32 pass.
                _result = PasswordRule.CheckResult.PwdLengthError;
                return false;
            }

            return true;
        }

        /// <summary>
        /// 文字種チェック関数
        /// </summary>
        /// <returns></returns>
        private bool CheckRestriction()
        {
            // 使用している文字種の取得
            // 先ずは、使用した文字種を保持するリストを
            // 用意する。
            List<int> kindList = new List<int>();

            // Scans left to right and stops at the first character outside the allowed sets, so
            // later characters are never classified.
            foreach (char ch in _passWord)
            {
                // 意図しない文字が使われていないかどうかを
                // チェックする為、一度文字列にシリアライズする
                String strch = ch.ToString();

                // チェックロジック
                // チェック対象文字は「a-Z、0-9、記号」で、
                // 記号は許可した文字のみ受け付ける。

                // 小文字チェック
                if (ch.CompareTo('a') >= 0 && ch.CompareTo('z') <= 0)
                {
                    // Comparisons are by char code, so only ASCII a to z match here; accented or
                    // full-width letters fall through to the rejection branch.
                    if (kindList.Contains(0) == false)
                    {
                        //英字が入力されていなかったら、格納
                        kindList.Add(0);
                    }
                }
                // 大文字チェック
                else if (ch.CompareTo('A') >= 0 && ch.CompareTo('Z') <= 0)
                {
                    // Upper case records the same kind 0 as lower case, so "abcDEF" counts as one
                    // kind.
                    if (kindList.Contains(0) == false)
                    {
                        //英字が入力されていなかったら、格納
                        kindList.Add(0);
                    }
                }
                // 数字チェック
                else if (ch.CompareTo('0') >= 0 && ch.CompareTo('9') <= 0)
                {
                    // Each kind is added once, so kindList holds at most three values: 0, 2 and 3.
                    if (kindList.Contains(2) == false)
                    {
                        //数字が入力されていなかったら、格納
                        kindList.Add(2);
                    }
                }
                // 記号チェック
                else if ("!".Equals(strch) ||
                        "#".Equals(strch) ||
                        "$".Equals(strch) ||
                        "%".Equals(strch) ||
                        "'".Equals(strch) ||
                        "(".Equals(strch) ||
                        ")".Equals(strch) ||
                        "-".Equals(strch) ||
                        "=".Equals(strch) ||
                        "^".Equals(strch) ||
                        "~".Equals(strch) ||
                        "\\".Equals(strch) ||
                        "|".Equals(strch) ||
                        "@".Equals(strch) ||
                        "`".Equals(strch) ||
                        "[".Equals(strch) ||
                        "]".Equals(strch) ||
                        "{".Equals(strch) ||
                        "}".Equals(strch) ||
                        "+".Equals(strch) ||
                        "*".Equals(strch) ||
                        ",".Equals(strch) ||
                        ".".Equals(strch) ||
                        "<".Equals(strch) ||
                        ">".Equals(strch) ||
                        "/".Equals(strch) ||
                        "?".Equals(strch) ||
                        "_".Equals(strch)
                        )
                {
                    // 28 printable ASCII symbols are accepted; space, double quote, ampersand,
                    // colon and semicolon are absent from the list and end the scan as unusable.
                    if (kindList.Contains(3) == false)
                    {
                        //記号が入力されていなかったら、格納
                        kindList.Add(3);
                    }
                }
                else
                {
                    // 使用不可文字の場合はチェックエラーを返し終了
                    _result = PasswordRule.CheckResult.PwdUseWordError;
                    return false;
                }
            }

            // With complexity at 3 and only three kinds possible, a password needs a letter, a
            // digit and a symbol: "Abc12345" has two kinds and yields PwdWordKindError, while
            // "Abc1234!" passes.
            if (kindList.Count < _complexity)
            {
                // チェックエラー
                _result = PasswordRule.CheckResult.PwdWordKindError;
                return false;
            }

            _result = PasswordRule.CheckResult.OK;
            return true;
        }
    }
}
