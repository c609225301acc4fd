/*
 * Pairs an action with the priority QualityFramerateManager uses to order it.
 */
using System;

public class PriorityMethod
{
    public int priority;
    public Action method;

    public PriorityMethod(int priority, Action method)
    {
        this.priority = priority;
        this.method = method;
    }
}
