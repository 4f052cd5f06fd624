using UnityEngine;
using TMPro;

public class CircleObject : MonoBehaviour
{
    public float ySpeed;

    public void SetCircle(string text, float ySpeed, Vector3 position, Color color)
    {
        this.ySpeed = ySpeed;
        transform.position = position;
        GetComponent<TextMeshPro>().text = text;
        GetComponent<Renderer>().material.color = color;
    }

    /// <summary>
    /// Moves the circle down by distance. A negative distance moves it up.
    /// </summary>
    public void ChangeYPosition(float distance)
    {
        transform.position -= new Vector3(0, distance);
    }

    void Update()
    {
        ChangeYPosition(ySpeed * Time.deltaTime);

        // The first circle to reach the snake head costs a life. MoveSnakeBack sets isMovingBack,
        // so the other circles don't.
        SnakeMathController controller = SnakeMathController.Instance;
        if (!controller.isMovingBack && transform.position.y <= controller.snakeHead.transform.position.y)
        {
            controller.LoseLife();
        }
    }
}
