/*
 * Asset describing a question category: name, description, time limit, points and questions;
 * GetQuestion throws when the index falls outside questions.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Category", menuName = "Questions/Category")]
public class CategoryData : ScriptableObject
{
    public string categoryName;
    public string descripton;

    public int timeLimitInSeconds;
    public int pointsForCorrectAnswer;
    public QuestionData[] questions;

    public int sign;

    public QuestionData GetQuestion(int questionIndex)
    {
        return questions[questionIndex];
    }

}
