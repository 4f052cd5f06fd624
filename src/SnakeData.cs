/*
 * Level asset for the snake game: allowed operators, per-operator operand ranges, snake length,
 * speed, lives and starting value. GenerateNext picks a random allowed operator and operand for a
 * given current value. It avoids × and ÷ on 0 or 1 when it can, caps subtraction when negatives
 * are off, and picks divisors that divide exactly. Operation holds the chosen step and applies it
 * to a value.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

[CreateAssetMenu(fileName = "Snake", menuName = "Snake/Snake")]
public class SnakeData : ScriptableObject
{

    public char[] allowedOperators;
    /// <summary>
    /// Entry i gives the operand range for allowedOperators[i].
    /// </summary>
    public List<int> minRandomValue = new List<int>();
    public List<int> maxRandomValue = new List<int>();
    public int length;
    public float ySpeed;
    public int totalLife;
    public bool allowNegatives;

    public static Color SUMMATION_COLOR = Color.white;
    public static Color SUBTRACTION_COLOR = Color.yellow;
    public static Color MULTIPLICATION_COLOR = Color.blue;
    public static Color DIVISION_COLOR = Color.red;

    public int startingValue; 

    public Operation GenerateNext(int current)
    {
        var opList = allowedOperators;

        if (current == 0 || current == 1)
        {
            opList = opList.Where(c => c != '÷').ToArray();
            opList = opList.Where(c => c != '×').ToArray();
        }
        // A level of × and ÷ alone keeps them, except ÷ at 0.
        if (opList.Length == 0)
        {
            // Example: allowed {×, ÷} at current 0 leaves {×}; at current 1 both stay.
            opList = allowedOperators.Where(c => c != '÷' || current == 1).ToArray();
        }

        int randomIndex = Random.Range(0, opList.Length);
        char op = opList[randomIndex];
        // The bounds are read at the operator's index, so both lists need an entry for every
        // position in allowedOperators.
        int opIndex = System.Array.IndexOf(allowedOperators, op);
        int minValue = minRandomValue[opIndex];
        int maxValue = maxRandomValue[opIndex];

        // Without negatives the operand is capped at current. Current 5 with min 1 gives 1 to 4.
        // Current 3 with min 5 sets both bounds to 3, so the step subtracts 3.
        if(allowNegatives == false && op == '-' ){
            maxValue = current;

            if(minValue > maxValue){
                minValue = maxValue;
            }

        }

        // The integer Random.Range excludes its maximum, so min 1 and max 10 give 1 to 9.
        int randomValue = Random.Range(minValue, maxValue);
        if(op == '÷')
        {
            // Division ignores the configured range and uses a divisor of current, so the result
            // is exact.
            randomValue = GetRandomDivider(current);
        }
        return new Operation(op, randomValue, GetColorForOp(op));
    }

    Color GetColorForOp(char op)
    {
        switch (op)
        {
            case '+':
                return SUMMATION_COLOR;
            case '-':
                return SUBTRACTION_COLOR;
            case '×':
                return MULTIPLICATION_COLOR;
            case '÷':
                return DIVISION_COLOR; 
            default:
                Debug.Log("Operator not found color will be set to magenta");
                return Color.magenta;
        }
    }

    int GetRandomDivider(int current)
    {
        List<int> factors = new List<int>();
        // Collects divisors from 2 to current/2: 12 gives {2, 3, 4, 6}.
        for(int i = 2; i < (current / 2) + 1; i++)
        {
            if( Mod(current, i) == 0)
            {
                factors.Add(i);
            }
        }

        if(factors.Count == 0)
        {
            // A prime, 1 or a negative value has no such divisor, so current itself is returned
            // and the quotient is 1. GenerateNext never calls this with 0.
            return current;
        }
        return factors[Random.Range(0, factors.Count)];
    }

    int Mod(int x, int y)
    {
        // For a positive y the result lies in 0..y-1, even when x is negative.
        return (x % y + y) % y;
    }

    

    char RandomOperator(char[] ops)
    {
        return ops[Random.Range(0, ops.Length)];
    }

}

public class Operation
{
    public Operation (char op, int number, Color color)
    {
        Operator = op;
        Number = number;
        OpColor = color;
    }
    public char Operator { get; set; }
    public int Number { get; set; }
    public Color OpColor { get; set; }

    public int Apply(int current)
    {
        // Division truncates toward zero, and an unknown operator leaves the value unchanged.
        switch (Operator)
        {
            case '+':
                return current + Number;
            case '-':
                return current - Number;
            case '×':
                return current * Number;
            case '÷':
                return current / Number;
            default:
                return current;
        }
    }
}
