using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The office player: drinks the finished (lidded) coffee with the right mouse button, which is the
/// coffee errand done (desk reminders, the booking search and the restroom stalls wait for it),
/// remembers what it threw last for a moment so the janitor can tell he was hit, and looks at the
/// janitor or the coworker while talking.
/// </summary>
public class OfficeLayoutPlayerController : PlayerController
{
    public event Action DrankCoffeeEvent;

    public Holdable lastThrowHoldable;
    public bool playerhasRecentlyThrown;

    [SerializeField] private Transform janitorLookHere;
    [SerializeField] private Transform officeWorkerLookHere;
    [SerializeField] private float recentThrowSeconds = 2f;
    [SerializeField] private TableManager tableManager;
    [SerializeField] private ComputerManager computerManager;
    [SerializeField] private AllOfficeToiletsManager allOfficeToiletsManager;

    private Coroutine recentThrow;

    protected override void Update()
    {
        base.Update();
        if (Input.GetMouseButtonDown(1) && currentHoldingObject is CoffeeCup cup && cup.enabled
            && cup.coffeeItem == ICoffeeSequenceItem.CoffeeItem.HasLid)
        {
            cup.coffeeItem = ICoffeeSequenceItem.CoffeeItem.DrankCoffee;
            tableManager.coffeeDone = true;
            computerManager.coffeeDone = true;
            allOfficeToiletsManager.EnableAllToilets();
            DrankCoffeeEvent?.Invoke();
        }
    }

    protected override Holdable ThrowHeldObject()
    {
        Holdable thrown = base.ThrowHeldObject();
        if (thrown != null)
        {
            lastThrowHoldable = thrown;
            if (recentThrow != null) StopCoroutine(recentThrow);
            recentThrow = StartCoroutine(RecentlyThrown());
        }
        return thrown;
    }

    private IEnumerator RecentlyThrown()
    {
        playerhasRecentlyThrown = true;
        yield return new WaitForSeconds(recentThrowSeconds);
        playerhasRecentlyThrown = false;
        recentThrow = null;
    }

    public void LookHereJanitor() => lookAt = janitorLookHere;

    public void LookHereOfficeWorker() => lookAt = officeWorkerLookHere;

    public void ResetToDefaultZoom()
    {
        ResetZoom();
    }
}
