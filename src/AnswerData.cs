/*
 * Serializable answer: a float value plus a hidden correctness flag that defaults to true.
 */
using UnityEngine;

[System.Serializable]
public class AnswerData
{
    public float answerValue;
    [HideInInspector]
    public bool isCorrect = true;
}
