// Stand-in for the weaver of ReactiveUI.Fody (the package is not served here).
// For each [Reactive] auto-property of a class implementing ReactiveUI.IReactiveObject, the setter
// becomes this.RaiseAndSetIfChanged(ref <backing field>, value, "<Name>"). Properties with written
// accessors and classes that are no IReactiveObject stay as they are.
using System.Collections.Generic;
using System.Linq;
using Fody;
using Mono.Cecil;
using Mono.Cecil.Cil;
using Mono.Cecil.Rocks;

public class ModuleWeaver : BaseModuleWeaver
{
    public override IEnumerable<string> GetAssembliesForScanning()
    {
        yield return "ReactiveUI";
    }

    public override bool ShouldCleanReference => false;

    public override void Execute()
    {
        var raiseAndSetIfChanged = ModuleDefinition.ImportReference(
            FindTypeDefinition("ReactiveUI.IReactiveObjectExtensions").Methods.Single(m => m.Name == "RaiseAndSetIfChanged"));

        foreach (var type in ModuleDefinition.GetTypes().Where(IsReactiveObject))
        {
            var self = type.HasGenericParameters ? type.MakeGenericInstanceType(type.GenericParameters.ToArray()) : (TypeReference)type;
            // Only [Reactive] properties are rewritten here; the ReactiveUI.Fody weaver also
            // rewrites [ObservableAsProperty] properties, which this stub leaves unchanged.
            foreach (var property in type.Properties.Where(p => p.SetMethod != null
                && p.CustomAttributes.Any(a => a.AttributeType.FullName == "ReactiveUI.Fody.Helpers.ReactiveAttribute")))
            {
                var field = type.Fields.SingleOrDefault(f => f.Name == $"<{property.Name}>k__BackingField");
                if (field == null)
                {
                    continue;
                }

                var call = new GenericInstanceMethod(raiseAndSetIfChanged);
                call.GenericArguments.Add(self);
                call.GenericArguments.Add(field.FieldType);

                var body = property.SetMethod.Body;
                body.Instructions.Clear();
                var il = body.GetILProcessor();
                il.Emit(OpCodes.Ldarg_0);
                il.Emit(OpCodes.Ldarg_0);
                il.Emit(OpCodes.Ldflda, new FieldReference(field.Name, field.FieldType, self));
                il.Emit(OpCodes.Ldarg_1);
                il.Emit(OpCodes.Ldstr, property.Name);
                il.Emit(OpCodes.Call, call);
                il.Emit(OpCodes.Pop);
                il.Emit(OpCodes.Ret);
            }
        }
    }

    private static bool IsReactiveObject(TypeDefinition type)
    {
        for (var current = type; current != null; current = current.BaseType?.Resolve())
        {
            if (current.Interfaces.Any(i => i.InterfaceType.FullName == "ReactiveUI.IReactiveObject"))
            {
                return true;
            }
        }

        return false;
    }
}
