/*
 * Module entry point: on load it adds a child work item under the injected root work item, with
 * ModuleController as its controller, and runs that controller to register services and event
 * handlers.
 */
using LANNOLOR.Amelia.Infrastructure.Interface;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.ObjectBuilder;

namespace LANNOLOR.Amelia.Flooding
{
    public class Module : ModuleInit
    {
        private readonly WorkItem _rootWorkItem;

        [InjectionConstructor]
        public Module([ServiceDependency] WorkItem rootWorkItem)
        {
            _rootWorkItem = rootWorkItem;
        }

        public override void Load()
        {
            base.Load();
            var controlledWorkItem = _rootWorkItem.WorkItems.AddNew<ControlledWorkItem<ModuleController>>();
            controlledWorkItem.Controller.Run();
        }
    }
}
