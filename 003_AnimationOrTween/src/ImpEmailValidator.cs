/*
 * Filters each character typed into the attached UIInput, either by email-shaped rules or down to
 * printable ASCII. Start installs MyValidate as the input's validator. It gets the current text
 * and the added character, and returns that character, a lowercased letter, or char.MinValue to
 * refuse it.
 */
using UnityEngine;

[RequireComponent(typeof (UIInput))]
public class ImpEmailValidator : MonoBehaviour
{
  public ImpEmailValidator.Validation typeOfValidation;

  private void Start()
  {
    this.GetComponent<UIInput>().onValidate = new UIInput.OnValidate(this.MyValidate);
  }

  private char MyValidate(string text, int charIndex, char addedChar)
  {
    if (this.typeOfValidation == ImpEmailValidator.Validation.Email)
    {
      int num1 = 0;
      bool flag = false;
      // An empty field only takes a letter or digit as its first character.
      if (text.Length == 0 && (addedChar >= 'A' && addedChar <= 'Z' || addedChar >= 'a' && addedChar <= 'z' || addedChar >= '0' && addedChar <= '9'))
        return addedChar;
      if (text.Length > 0)
      {
        for (int index = 0; index < text.Length; ++index)
        {
          if (text[index] == '@')
          {
            flag = true;
            // Refuses more input once the part after '@' reaches 62 characters: with length 70 and
            // '@' at index 7, the check 7 <= 7 holds.
            if (index <= text.Length - 63)
              return char.MinValue;
            // Right after '@', digits are taken and ASCII punctuation is refused, while letters
            // fall through.
            if (text.Length - 1 == index)
            {
              if (addedChar >= '0' && addedChar <= '9')
                return addedChar;
              if (addedChar >= '!' && addedChar <= '@' || addedChar >= '[' && addedChar <= '_' || addedChar >= '{' && addedChar <= '~')
                return char.MinValue;
            }
            for (int index1 = index + 1; index1 < text.Length; ++index1)
            {
              if (text[index1] == '.')
                ++num1;
            }
          }
        }
        // Without an '@', 30 characters is the limit unless the next character is '@'.
        if (!flag && text.Length == 30 && addedChar != '@')
          return char.MinValue;
        // With no dot yet after '@', letters and digits pass unchanged. A '-' after '@' passes
        // unless doubled, and '_', '.', '-' or '@' before the '@' pass only when the last
        // character is not '.', '_' or '-'.
        if (num1 == 0)
        {
          if (addedChar >= 'A' && addedChar <= 'Z' || addedChar >= 'a' && addedChar <= 'z' || addedChar >= '0' && addedChar <= '9')
            return addedChar;
          if (addedChar == '-' && text[text.Length - 1] != '-' && flag)
            return addedChar;
          if (addedChar == '_' || addedChar == '.' || addedChar == '-')
          {
            if (text[text.Length - 1] != '.' && text[text.Length - 1] != '_' && (text[text.Length - 1] != '-' && !flag))
              return addedChar;
          }
          if (addedChar == '@')
          {
            if (text[text.Length - 1] != '.' && text[text.Length - 1] != '_' && (text[text.Length - 1] != '-' && !flag))
              return addedChar;
          }
        }
        // After a dot in the domain, uppercase letters are lowercased ('A', 65, becomes 'a', 97),
        // and digits are refused.
        if (addedChar >= 'A' && addedChar <= 'Z')
          return (char) (addedChar - 65 + 97);
        if (addedChar >= 'a' && addedChar <= 'z')
          return addedChar;
        if (addedChar == '.' && text[text.Length - 1] != '.' && (text[text.Length - 1] != '_' && text[text.Length - 1] != '-'))
          return addedChar;
      }
    }
    else if (this.typeOfValidation == ImpEmailValidator.Validation.AlphanumericExtended && (addedChar >= ' ' && addedChar <= '~'))
      return addedChar;
    // AlphanumericExtended accepts any character from space to '~'. Anything not accepted above
    // ends here and is refused.
    return char.MinValue;
  }

  public enum Validation
  {
    Email,
    AlphanumericExtended,
  }
}
