/// <summary>
/// Question with top text, sign, bottom text and an answer created by the constructor.
/// </summary>
public class QuestionData
{
    public QuestionData()
    {
        answer = new AnswerData();
    }
    public string topText;
    public string sign;
    public string bottomText;
    public AnswerData answer;
}
