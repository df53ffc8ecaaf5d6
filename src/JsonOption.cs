using System;

enum JsonOption
{
	// use to serialize/deserialize collections
	// - serialized: [{..1st item..},{..2nd item..},..]
	// - deserialized: [0] => 1st item, [1] => 2nd item, ..
	Simple,

	// use to serialize any type
	// - serialized: {"Type":"TypeName","payload":{..}}
	//   where 'TypeName' is a user provided type you can use to resolve the type
	//.  and '{..}' is a JSON representation of your object
	// - deserialized: {"Type":"TypeName","payload":{..}} => JsonWrapper
	//   if you know the type you can use de.payload to convert the data
	Embedded,

	// use to serialize/deserialize collections
	// - serialized: {"list":[{..1st item..},{..2nd item..},..]}
	// - deserialized: {"list":[0] => 1st item, "list"[1] => 2nd item, ..}
	Container,

	Exclude
}
