/*
 * Each physics step, moves this rigidbody to the FormationHandler found on the parent's third
 * child, so the pivot follows it.
 */
using UnityEngine;

public class Pivot : MonoBehaviour
{
    public FormationHandler formationHandler;
    Rigidbody2D rigidbody;

    void Awake()
    {
        rigidbody = transform.GetComponent<Rigidbody2D>();
        formationHandler = transform.parent.GetChild(2).GetComponent<FormationHandler>();
    }

    void FixedUpdate()
    {
        rigidbody.MovePosition(formationHandler.transform.position);
    }
}
