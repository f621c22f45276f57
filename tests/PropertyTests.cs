/*
 * Checks the property types built on a synchronous reloader prototype. ValidationInput reports
 * errors per property name through GetErrors, HasErrors and ErrorsChanged. CheckInput reports one
 * message through Error and the indexer. The tests also cover the OnChanging and OnChanged hooks
 * and the bridges to and from observables. Because Sync uses Worker(true).Each, setting Input
 * updates Value before the setter returns, so assertions can follow each assignment directly.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Subjects;
using Property;
using Property.Windows;
using Property.Windows.Legacy;
using Xunit;

public class PropertyTests
{
    /// <summary>
    /// A property, so each test gets a new Reloadable and prototype.
    /// </summary>
    static IReloaderPrototype<int> Sync => new Reloadable<int>().Worker(true).Each();

    [Fact]
    public void ValidationInputFollowsValidate()
    {
        var property = Sync.ValidationInput(v => v < 0 ? new[] { "negative" } : new string[0]).Create(1);
        var changed = new List<string>();
        property.ErrorsChanged += (s, e) => changed.Add(e.PropertyName);
        Assert.False(property.HasErrors);

        property.Input = -2;
        Assert.Equal(-2, property.Value);
        Assert.True(property.HasErrors);
        // Errors are filed under "Input" only; asking for "Value" gives null, not an empty
        // sequence.
        Assert.Equal(new[] { "negative" }, property.GetErrors("Input").Cast<string>());
        Assert.Null(property.GetErrors("Value"));

        property.Input = 3;
        Assert.False(property.HasErrors);
        // One ErrorsChanged per change in error state: setting -2 adds the error and setting 3
        // clears it; creating the property with 1 raises none.
        Assert.Equal(new[] { "Input", "Input" }, changed);
    }

    [Fact]
    public void ValidationInputRejectsANullValidateAtCreate()
    {
        // ValidationInput accepts a null validate; only Create rejects it.
        var prototype = Sync.ValidationInput(null);
        Assert.Throws<ArgumentNullException>(() => prototype.Create(0));
    }

    [Fact]
    public void CheckInputFollowsCheck()
    {
        var property = Sync.CheckInput(v => v < 0 ? "negative" : null).Create();
        var changed = new List<string>();
        property.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
        Assert.Null(property.Error);

        property.Input = -1;
        Assert.Equal(-1, property.Value);
        Assert.Equal("negative", property.Error);
        // The indexer returns the same message whatever column name is asked for.
        Assert.Equal("negative", property["any"]);
        // Setting Input raises PropertyChanged for Value and then for Error, and not for Input
        // itself.
        Assert.Equal(new[] { "Value", "Error" }, changed);

        property.Input = 1;
        Assert.Null(property.Error);
        Assert.Null(property["Input"]);
        // A null check function ends in ArgumentNullException.
        Assert.Throws<ArgumentNullException>(() => Sync.CheckInput(null).Create());
    }

    [Fact]
    public void OnChangingAndOnChangedRunAroundTheChangeUntilDisposed()
    {
        var property = Sync.ValidationInput(v => new string[0]).Create(0);
        var seen = new List<string>();
        var target = new Counter();
        // The first OnChanging sees the old value 0 and the first OnChanged sees the new value 5.
        // Each overload that takes a target factory calls the Counter's Go once per change, so one
        // change leaves Count at 2.
        var subscriptions = new[]
        {
            property.OnChanging(() => seen.Add("changing " + property.Value)),
            property.OnChanged(() => seen.Add("changed " + property.Value)),
            property.OnChanging(() => target),
            property.OnChanged(() => target, null, () => null),
        };

        property.Input = 5;
        Assert.Equal(new[] { "changing 0", "changed 5" }, seen);
        Assert.Equal(2, target.Count);

        // Disposing each subscription detaches it, so the change to 6 reaches none of them.
        foreach (var subscription in subscriptions)
            subscription.Dispose();
        property.Input = 6;
        Assert.Equal(2, seen.Count);
        Assert.Equal(2, target.Count);
    }

    [Fact]
    public void FromObservableAndToObservableJoinSequencesToProperties()
    {
        var property = Sync.ValidationInput(v => new string[0]).Create(0);
        var values = new List<int>();
        var inputs = new Subject<int>();
        var pulses = new Subject<string>();
        var target = new Counter();

        // ToObservable emits each new Value, FromObservable sets Input from each element, and for
        // an ICallDriven target it calls Go once per element. Leaving the block disposes all three
        // links, so 9 and "b" afterward have no effect.
        using (property.ToObservable().Subscribe(values.Add))
        using (property.FromObservable(inputs))
        using (target.FromObservable(pulses))
        {
            inputs.OnNext(4);
            inputs.OnNext(7);
            pulses.OnNext("a");
        }
        inputs.OnNext(9);
        pulses.OnNext("b");

        // The starting value 0 is not emitted; only the changes after subscribing are.
        Assert.Equal(new[] { 4, 7 }, values);
        Assert.Equal(7, property.Value);
        Assert.Equal(1, target.Count);
    }

    class Counter : ICallDriven
    {
        public int Count;
        public void Go() => Count++;
    }
}
